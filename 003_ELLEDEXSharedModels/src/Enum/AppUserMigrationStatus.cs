/*
 * Records how far a user's migration got, from none to failed.
 */
namespace ELLEDEX.Shared.Models.Enum;

public enum AppUserMigrationStatus
{
    NotMigrated = 0,
    Migrated = 1,
    MigratedWithErrors = 2,
    Failed = 3
}
