/*
 * Reverts the database schema through the Entity Framework migrations API by removing indexes,
 * then foreign-key constraints, then tables across the Pos, Admin, Products and Manfact schemas.
 * Down runs the three groups in that fixed order so that no table is dropped while a constraint
 * still ties it to another table. Each call names its target by table and column, and for foreign
 * keys by principal table, rather than by constraint or index name.
 */
namespace QuaraRen.Data.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Only the Down direction appears here; its steps run in sequence, so moving a DropTable
        /// above the DropForeignKey calls that involve that table would make the database reject
        /// the drop while the constraint still exists.
        /// </summary>
        public override void Down()
        {
            // DropIndex finds each index from its table and column list, so every entry must match
            // the columns of the existing index exactly, or the lookup misses it.
            DropIndex("Pos.ProductItems", new[] { "StoreProduct_StoreID" });
            DropIndex("Pos.ProductItems", new[] { "Name" });
            DropIndex("Pos.Stores", new[] { "ProductCode" });
            DropIndex("Pos.Stores", new[] { "Name" });
            DropIndex("Admin.StoreProducts", new[] { "Store_StoreID" });
            DropIndex("Admin.StoreProducts", new[] { "Product3" });
            DropIndex("Admin.StoreProducts", new[] { "Product_ProductCode" });
            DropIndex("Admin.ProductStores", new[] { "Store_StoreID" });
            DropIndex("Admin.ProductStores", new[] { "Product" });
            DropIndex("Products.Products", new[] { "Manufact_Id" });
            // Manfact.Manfacts carries an index on every column that later appears in one of its
            // DropForeignKey calls, so this block mirrors that group column for column.
            DropIndex("Manfact.Manfacts", new[] { "Manfact2" });
            DropIndex("Manfact.Manfacts", new[] { "SupplierManfactsProduct" });
            DropIndex("Manfact.Manfacts", new[] { "ProductFormula" });
            DropIndex("Manfact.Manfacts", new[] { "ProductMaxType" });
            DropIndex("Manfact.Manfacts", new[] { "ProductPackType" });
            DropIndex("Manfact.Manfacts", new[] { "ProductLid" });
            DropIndex("Manfact.Manfacts", new[] { "ProductBite" });
            DropIndex("Manfact.Manfacts", new[] { "ProductDate" });
            DropIndex("Manfact.Manfacts", new[] { "ProductType" });
            DropIndex("Manfact.Manfacts", new[] { "MaterialType" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentAccount4" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentAccount3" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentAccount2" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentAccount1" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentBank" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentCashing" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentAccompanying" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentMethod" });
            DropIndex("Manfact.Manfacts", new[] { "PaymentMethod2" });
            DropIndex("Manfact.Manfacts", new[] { "Buyer2" });
            DropIndex("Admin.ProductCodes", new[] { "Product1" });
            DropIndex("Admin.ProductCodes", new[] { "Product3" });
            // All foreign keys are removed before any table, which frees the table drops below to
            // run in any order with respect to these references.
            DropForeignKey("Pos.ProductItems", "StoreProduct_StoreID", "Pos.Stores");
            // Pos.ProductItems.Name is the dependent column of two constraints, one to
            // Admin.Products and one to Admin.ProductCodes, so the principal table argument is
            // what tells the two apart; StoreProduct_StoreID likewise has two.
            DropForeignKey("Pos.ProductItems", "Name", "Admin.Products");
            DropForeignKey("Pos.ProductItems", "StoreProduct_StoreID", "Admin.StoreProducts");
            DropForeignKey("Pos.ProductItems", "Name", "Admin.ProductCodes");
            DropForeignKey("Pos.Stores", "ProductCode", "Admin.Products");
            DropForeignKey("Pos.Stores", "Name", "Admin.ProductStores");
            DropForeignKey("Pos.Stores", "ProductCode", "Admin.ProductCodes");
            DropForeignKey("Admin.StoreProducts", "Store_StoreID", "Pos.Stores");
            DropForeignKey("Admin.StoreProducts", "Product3", "Admin.Products");
            DropForeignKey("Admin.StoreProducts", "Store_StoreID", "Admin.ProductStores");
            DropForeignKey("Admin.StoreProducts", "Product_ProductCode", "Admin.ProductCodes");
            DropForeignKey("Admin.ProductStores", "Store_StoreID", "Pos.Stores");
            DropForeignKey("Admin.ProductStores", "Product", "Admin.Products");
            // Products.Products points at Manfact.Manfacts here, and Manfacts points back at
            // Products.Products through several columns below, forming a cycle that neither table
            // drop could get past without first clearing both sides.
            DropForeignKey("Products.Products", "Manufact_Id", "Manfact.Manfacts");
            // Manfact2 references its own table, so this constraint would block dropping
            // Manfact.Manfacts even if no other table referenced it.
            DropForeignKey("Manfact.Manfacts", "Manfact2", "Manfact.Manfacts");
            DropForeignKey("Manfact.Manfacts", "SupplierManfactsProduct", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "ProductFormula", "Products.Formulas");
            DropForeignKey("Manfact.Manfacts", "ProductMaxType", "Admin.ProductMaxTypes");
            DropForeignKey("Manfact.Manfacts", "ProductPackType", "Admin.ProductPackTypes");
            DropForeignKey("Manfact.Manfacts", "ProductLid", "Admin.ProductLids");
            DropForeignKey("Manfact.Manfacts", "ProductBite", "Admin.ProductBites");
            DropForeignKey("Manfact.Manfacts", "ProductDate", "Admin.ProductDates");
            DropForeignKey("Manfact.Manfacts", "ProductType", "Admin.ProductTypes");
            DropForeignKey("Manfact.Manfacts", "MaterialType", "Products.Materials");
            DropForeignKey("Manfact.Manfacts", "PaymentAccount4", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "PaymentAccount3", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "PaymentAccount2", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "PaymentAccount1", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "PaymentBank", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "PaymentCashing", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "PaymentAccompanying", "Products.Products");
            DropForeignKey("Manfact.Manfacts", "PaymentMethod", "Products.Ingredients");
            DropForeignKey("Manfact.Manfacts", "PaymentMethod2", "Admin.Buyers");
            DropForeignKey("Manfact.Manfacts", "Buyer2", "Admin.PaymentMethods");
            DropForeignKey("Admin.ProductCodes", "Product1", "Products.Products");
            DropForeignKey("Admin.ProductCodes", "Product3", "Admin.Products");
            // By this point no dropped constraint remains between these tables, so the sequence
            // only has to include each table once.
            DropTable("Pos.ProductItems");
            DropTable("Admin.Products");
            DropTable("Pos.Stores");
            DropTable("Admin.ProductStores");
            DropTable("Admin.StoreProducts");
            DropTable("Products.Formulas");
            DropTable("Products.Products");
            DropTable("Manfact.Manfacts");
            DropTable("Admin.ProductCodes");
            DropTable("Admin.ProductBites");
            DropTable("Admin.ProductDates");
            DropTable("Admin.ProductLids");
            DropTable("Admin.ProductMaxTypes");
            DropTable("Admin.ProductPackTypes");
            DropTable("Products.Materials");
            DropTable("Admin.ProductTypes");
            DropTable("Admin.PaymentMethods");
            // Admin.TransactionDetails and Admin.PaymentAccompanying have no index or foreign key
            // removed above, so their position in this list has no effect on whether the drops
            // succeed.
            DropTable("Admin.TransactionDetails");
            DropTable("Admin.PaymentAccompanying");
            DropTable("Products.Ingredients");
            DropTable("Admin.Buyers");
        }
    }
}
