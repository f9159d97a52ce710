/*
 * Creates the initial SQLite schema. Licenses is keyed by the licensing server's id, four child
 * tables reference it with cascading deletes, and CachedTokens and SystemSettings stand alone. Up
 * creates the principal tables before the children so their foreign keys can resolve, and indexes
 * each child's LicenseId. Down drops the children first and Licenses last. DateTime columns are
 * stored as TEXT and booleans as INTEGER, following SQLite's small type set.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace ProxyLicensingService.LicensingAPI.Infrastructure.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CachedTokens has a LicenseId column but no foreign key. Its rows are not deleted
            // with a license, and they may hold an id that has no row in Licenses.
            migrationBuilder.CreateTable(
                name: "CachedTokens",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    Token = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TimeStamp = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Action = table.Column<int>(type: "INTEGER", nullable: false),
                    EncryptedToken = table.Column<string>(type: "TEXT", nullable: true),
                    LicenseId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The key is a TEXT id with no autoincrement, so application code must supply
                    // a unique value for each token.
                    table.PrimaryKey("PK_CachedTokens", x => x.Id);
                });

            // Licenses is created before any table that references it. Nullable
            // PagesIncludedTotal, ExpirationDate and OverUsageLimit carry meaning: LicenseUtils
            // reads null as unlimited pages, no expiry and no over-usage allowance.
            migrationBuilder.CreateTable(
                name: "Licenses",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    ActivatedFeatures = table.Column<int>(type: "INTEGER", nullable: true),
                    ProductName = table.Column<string>(type: "TEXT", nullable: true),
                    ArticleCode = table.Column<int>(type: "INTEGER", nullable: true),
                    LicenseType = table.Column<string>(type: "TEXT", nullable: true),
                    Period = table.Column<string>(type: "TEXT", nullable: true),
                    PagesIncludedTotal = table.Column<int>(type: "INTEGER", nullable: true),
                    PagesConsumed = table.Column<int>(type: "INTEGER", nullable: false),
                    CachedPagesConsumed = table.Column<int>(type: "INTEGER", nullable: false),
                    YearStartingConsumption = table.Column<int>(type: "INTEGER", nullable: false),
                    ExpirationDate = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LastSyncTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    IsBlocking = table.Column<bool>(type: "INTEGER", nullable: false),
                    OverUsageLimit = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    // Id has no autoincrement annotation, matching ValueGeneratedNever in the
                    // model, so every insert must carry the id from the licensing server.
                    table.PrimaryKey("PK_Licenses", x => x.Id);
                });

            // Simple key-value store with one row per setting name.
            migrationBuilder.CreateTable(
                name: "SystemSettings",
                columns: table => new
                {
                    Key = table.Column<string>(type: "TEXT", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The string Key is the primary key, as configured in BaseDbContext, so saving
                    // a second value under the same key fails instead of adding a row.
                    table.PrimaryKey("PK_SystemSettings", x => x.Key);
                });

            // Feature consumption rows per license. Its PagesConsumed column is declared "int"
            // rather than "INTEGER"; SQLite gives both integer affinity.
            migrationBuilder.CreateTable(
                name: "FeatureConsumption",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Feature = table.Column<string>(type: "TEXT", nullable: true),
                    LicenseId = table.Column<int>(type: "INTEGER", nullable: false),
                    PagesConsumed = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Autoincrement ids are assigned by SQLite on insert.
                    table.PrimaryKey("PK_FeatureConsumption", x => x.Id);
                    // A cascading delete removes a license's feature consumption rows together
                    // with the license.
                    table.ForeignKey(
                        name: "FK_FeatureConsumption_Licenses_LicenseId",
                        column: x => x.LicenseId,
                        principalTable: "Licenses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Per-product data for a license. CachedPagesConsumed is the local count that
            // SettleProductPages lowers by reported consumption and adds to PagesConsumed from the
            // server.
            migrationBuilder.CreateTable(
                name: "LicenseProducts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Product = table.Column<string>(type: "TEXT", nullable: true),
                    LicenseId = table.Column<int>(type: "INTEGER", nullable: false),
                    ExpirationDate = table.Column<DateTime>(type: "TEXT", nullable: true),
                    PagesIncludedTotal = table.Column<int>(type: "INTEGER", nullable: true),
                    PagesConsumed = table.Column<int>(type: "INTEGER", nullable: false),
                    CachedPagesConsumed = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The Id is autoincremented, so products are identified within a license by
                    // their Product name, not by this key.
                    table.PrimaryKey("PK_LicenseProducts", x => x.Id);
                    // Products are deleted with their license, matching the cascade configured in
                    // BaseDbContext.
                    table.ForeignKey(
                        name: "FK_LicenseProducts_Licenses_LicenseId",
                        column: x => x.LicenseId,
                        principalTable: "Licenses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Online registrations. BorrowTime is required, and LicenseUtils.BorrowTimeExpired
            // treats any value earlier than now as expired.
            migrationBuilder.CreateTable(
                name: "LicenseRegistrations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LicenseId = table.Column<int>(type: "INTEGER", nullable: false),
                    LicenseKey = table.Column<string>(type: "TEXT", nullable: true),
                    SystemId = table.Column<string>(type: "TEXT", nullable: true),
                    BorrowTime = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The autoincrement key lets one license hold several registrations, one row
                    // each.
                    table.PrimaryKey("PK_LicenseRegistrations", x => x.Id);
                    // The cascade here comes from the required LicenseId, since the model sets no
                    // delete behaviour for registrations.
                    table.ForeignKey(
                        name: "FK_LicenseRegistrations_Licenses_LicenseId",
                        column: x => x.LicenseId,
                        principalTable: "Licenses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Offline registrations have the same shape as online ones but no SystemId column.
            migrationBuilder.CreateTable(
                name: "OfflineRegistrations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LicenseId = table.Column<int>(type: "INTEGER", nullable: false),
                    LicenseKey = table.Column<string>(type: "TEXT", nullable: true),
                    BorrowTime = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // As with online registrations, several rows may share one LicenseId.
                    table.PrimaryKey("PK_OfflineRegistrations", x => x.Id);
                    // Offline registrations are deleted together with their license.
                    table.ForeignKey(
                        name: "FK_OfflineRegistrations_Licenses_LicenseId",
                        column: x => x.LicenseId,
                        principalTable: "Licenses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each child table gets an index on LicenseId, so finding or cascade-deleting a
            // license's rows doesn't scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_FeatureConsumption_LicenseId",
                table: "FeatureConsumption",
                column: "LicenseId");

            // Supports loading a license's products by LicenseId.
            migrationBuilder.CreateIndex(
                name: "IX_LicenseProducts_LicenseId",
                table: "LicenseProducts",
                column: "LicenseId");

            // Supports loading a license's online registrations.
            migrationBuilder.CreateIndex(
                name: "IX_LicenseRegistrations_LicenseId",
                table: "LicenseRegistrations",
                column: "LicenseId");

            // Supports loading a license's offline registrations.
            migrationBuilder.CreateIndex(
                name: "IX_OfflineRegistrations_LicenseId",
                table: "OfflineRegistrations",
                column: "LicenseId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up. CachedTokens has no foreign keys, so it can go first.
            migrationBuilder.DropTable(
                name: "CachedTokens");

            // Child tables are dropped before Licenses, which they reference.
            migrationBuilder.DropTable(
                name: "FeatureConsumption");

            // LicenseProducts goes before its principal table, Licenses.
            migrationBuilder.DropTable(
                name: "LicenseProducts");

            // LicenseRegistrations goes before Licenses.
            migrationBuilder.DropTable(
                name: "LicenseRegistrations");

            // OfflineRegistrations is the last table that references Licenses.
            migrationBuilder.DropTable(
                name: "OfflineRegistrations");

            // SystemSettings stands alone, so its place in the order doesn't matter.
            migrationBuilder.DropTable(
                name: "SystemSettings");

            // Licenses goes last, after every table that references it.
            migrationBuilder.DropTable(
                name: "Licenses");
        }
    }
}
