/*
 * Pairs a user's id with its migration status and optional text, null when omitted.
 */
namespace ELLEDEX.Shared.Models
{
    public record AppUserMigrationResult(int UserId, Enum.AppUserMigrationStatus Status, string Text = null);
}
