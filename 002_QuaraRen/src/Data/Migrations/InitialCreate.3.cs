/*
 * Builds the column definitions for several tables of an Entity Framework 6 code-first migration,
 * using the ColumnBuilder that the migration API passes in. Each static helper calls the builder
 * once per column and packs the resulting ColumnModel objects, in a fixed order, into one generic
 * container whose number of type arguments equals the number of columns. No column setting is
 * written as a literal: every nullable, identity, maxLength, precision and scale value is fetched
 * from SolutionAttribute.RebuildEditor with an integer key. The keys rise by 4 from one call to
 * the next and carry on across the helpers, from 8268 up to 8744, so every setting has its own
 * key.
 */
namespace QuaraRen.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;

    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Produces eighteen column models, three Int, one String and fourteen Decimal, in exactly
        /// the order of the OptionsSettings type arguments. The helper keeps no state and reads
        /// nothing but the builder it is given, so calling it twice only repeats the builder calls.
        /// </summary>
        private static OptionsSettings<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> TableColumns4(ColumnBuilder c)
        {
            // Each flag is computed as RebuildEditor(key) != 0, so a returned 0 gives false and
            // any other value, such as 1 or -1, gives true. The String column passes only
            // maxLength, and the Decimal columns here pass no nullable argument, so their
            // nullability stays at the ColumnBuilder default. Precision and scale come from an
            // explicit int-to-byte cast, which in an unchecked context keeps only the low eight
            // bits: a returned 18 stays 18, while 300 would turn into 44.
            return new OptionsSettings<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                c.Int(nullable: SolutionAttribute.RebuildEditor(8268) != 0, identity: SolutionAttribute.RebuildEditor(8272) != 0),
                c.Int(nullable: SolutionAttribute.RebuildEditor(8276) != 0, identity: SolutionAttribute.RebuildEditor(8280) != 0),
                c.Int(nullable: SolutionAttribute.RebuildEditor(8284) != 0, identity: SolutionAttribute.RebuildEditor(8288) != 0),
                c.String(maxLength: SolutionAttribute.RebuildEditor(8292)),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8296), scale: (byte)SolutionAttribute.RebuildEditor(8300), identity: SolutionAttribute.RebuildEditor(8304) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8308), scale: (byte)SolutionAttribute.RebuildEditor(8312), identity: SolutionAttribute.RebuildEditor(8316) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8320), scale: (byte)SolutionAttribute.RebuildEditor(8324), identity: SolutionAttribute.RebuildEditor(8328) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8332), scale: (byte)SolutionAttribute.RebuildEditor(8336), identity: SolutionAttribute.RebuildEditor(8340) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8344), scale: (byte)SolutionAttribute.RebuildEditor(8348), identity: SolutionAttribute.RebuildEditor(8352) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8356), scale: (byte)SolutionAttribute.RebuildEditor(8360), identity: SolutionAttribute.RebuildEditor(8364) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8368), scale: (byte)SolutionAttribute.RebuildEditor(8372), identity: SolutionAttribute.RebuildEditor(8376) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8380), scale: (byte)SolutionAttribute.RebuildEditor(8384), identity: SolutionAttribute.RebuildEditor(8388) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8392), scale: (byte)SolutionAttribute.RebuildEditor(8396), identity: SolutionAttribute.RebuildEditor(8400) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8404), scale: (byte)SolutionAttribute.RebuildEditor(8408), identity: SolutionAttribute.RebuildEditor(8412) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8416), scale: (byte)SolutionAttribute.RebuildEditor(8420), identity: SolutionAttribute.RebuildEditor(8424) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8428), scale: (byte)SolutionAttribute.RebuildEditor(8432), identity: SolutionAttribute.RebuildEditor(8436) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8440), scale: (byte)SolutionAttribute.RebuildEditor(8444), identity: SolutionAttribute.RebuildEditor(8448) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8452), scale: (byte)SolutionAttribute.RebuildEditor(8456), identity: SolutionAttribute.RebuildEditor(8460) != 0));
        }

        /// <summary>
        /// Produces twenty-six column models that mix Int, String, Decimal and Boolean builders,
        /// passed positionally into the ProcessEventArgs container. A column's place in the
        /// argument list is the only thing that ties it to its slot, so adding, removing or
        /// reordering a builder call shifts every column after it into a different slot.
        /// </summary>
        private static ProcessEventArgs<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> TableColumns6(ColumnBuilder c)
        {
            // The String column takes both nullable and maxLength from RebuildEditor, and the
            // Boolean columns take only nullable. Three Int columns pass just identity (keys 8548,
            // 8600 and 8640), which leaves their nullability to the builder default, while the
            // other Int columns set it explicitly. The Decimal columns work the same way as in
            // TableColumns4: precision and scale are byte-cast, identity is a != 0 test, and
            // nullable is not given.
            return new ProcessEventArgs<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                c.Int(nullable: SolutionAttribute.RebuildEditor(8464) != 0, identity: SolutionAttribute.RebuildEditor(8468) != 0),
                c.String(nullable: SolutionAttribute.RebuildEditor(8472) != 0, maxLength: SolutionAttribute.RebuildEditor(8476)),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8480), scale: (byte)SolutionAttribute.RebuildEditor(8484), identity: SolutionAttribute.RebuildEditor(8488) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8492), scale: (byte)SolutionAttribute.RebuildEditor(8496), identity: SolutionAttribute.RebuildEditor(8500) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8504), scale: (byte)SolutionAttribute.RebuildEditor(8508), identity: SolutionAttribute.RebuildEditor(8512) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8516), scale: (byte)SolutionAttribute.RebuildEditor(8520), identity: SolutionAttribute.RebuildEditor(8524) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8528) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8532) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8536) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8540) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8544) != 0),
                c.Int(identity: SolutionAttribute.RebuildEditor(8548) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8552), scale: (byte)SolutionAttribute.RebuildEditor(8556), identity: SolutionAttribute.RebuildEditor(8560) != 0),
                c.Int(nullable: SolutionAttribute.RebuildEditor(8564) != 0, identity: SolutionAttribute.RebuildEditor(8568) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8572) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8576), scale: (byte)SolutionAttribute.RebuildEditor(8580), identity: SolutionAttribute.RebuildEditor(8584) != 0),
                c.Int(nullable: SolutionAttribute.RebuildEditor(8588) != 0, identity: SolutionAttribute.RebuildEditor(8592) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8596) != 0),
                c.Int(identity: SolutionAttribute.RebuildEditor(8600) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8604), scale: (byte)SolutionAttribute.RebuildEditor(8608), identity: SolutionAttribute.RebuildEditor(8612) != 0),
                c.Int(nullable: SolutionAttribute.RebuildEditor(8616) != 0, identity: SolutionAttribute.RebuildEditor(8620) != 0),
                c.Boolean(nullable: SolutionAttribute.RebuildEditor(8624) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8628), scale: (byte)SolutionAttribute.RebuildEditor(8632), identity: SolutionAttribute.RebuildEditor(8636) != 0),
                c.Int(identity: SolutionAttribute.RebuildEditor(8640) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8644), scale: (byte)SolutionAttribute.RebuildEditor(8648), identity: SolutionAttribute.RebuildEditor(8652) != 0),
                c.Decimal(precision: (byte)SolutionAttribute.RebuildEditor(8656), scale: (byte)SolutionAttribute.RebuildEditor(8660), identity: SolutionAttribute.RebuildEditor(8664) != 0));
        }

        /// <summary>
        /// Produces three column models, one Int followed by two Decimal, inside a QueueType
        /// container. Unlike the decimals in TableColumns4 and TableColumns6, both Decimal calls
        /// here also pass nullable, which is derived from its own key with the same != 0 test.
        /// </summary>
        private static QueueType<ColumnModel, ColumnModel, ColumnModel> TableColumns12(ColumnBuilder c)
        {
            // The builder calls run in argument order, so the keys are read in rising order, 8668
            // through 8704, nine lookups in all for Int nullable and identity and for each
            // Decimal's nullable, precision, scale and identity.
            return new QueueType<ColumnModel, ColumnModel, ColumnModel>(
                c.Int(nullable: SolutionAttribute.RebuildEditor(8668) != 0, identity: SolutionAttribute.RebuildEditor(8672) != 0),
                c.Decimal(nullable: SolutionAttribute.RebuildEditor(8676) != 0, precision: (byte)SolutionAttribute.RebuildEditor(8680), scale: (byte)SolutionAttribute.RebuildEditor(8684), identity: SolutionAttribute.RebuildEditor(8688) != 0),
                c.Decimal(nullable: SolutionAttribute.RebuildEditor(8692) != 0, precision: (byte)SolutionAttribute.RebuildEditor(8696), scale: (byte)SolutionAttribute.RebuildEditor(8700), identity: SolutionAttribute.RebuildEditor(8704) != 0));
        }

        /// <summary>
        /// Builds the same three-column shape as TableColumns12 and calls the same builders in the
        /// same order. Only the lookup keys are different, so the two tables can end up with
        /// different settings even though their code matches.
        /// </summary>
        private static QueueType<ColumnModel, ColumnModel, ColumnModel> TableColumns19(ColumnBuilder c)
        {
            // Reads keys 8708 through 8744, which pick up right after the last key used by
            // TableColumns12. Giving this helper the same keys as TableColumns12 would make both
            // tables get identical column settings.
            return new QueueType<ColumnModel, ColumnModel, ColumnModel>(
                c.Int(nullable: SolutionAttribute.RebuildEditor(8708) != 0, identity: SolutionAttribute.RebuildEditor(8712) != 0),
                c.Decimal(nullable: SolutionAttribute.RebuildEditor(8716) != 0, precision: (byte)SolutionAttribute.RebuildEditor(8720), scale: (byte)SolutionAttribute.RebuildEditor(8724), identity: SolutionAttribute.RebuildEditor(8728) != 0),
                c.Decimal(nullable: SolutionAttribute.RebuildEditor(8732) != 0, precision: (byte)SolutionAttribute.RebuildEditor(8736), scale: (byte)SolutionAttribute.RebuildEditor(8740), identity: SolutionAttribute.RebuildEditor(8744) != 0));
        }
    }
}
