/*
 * Supplies SQLite connections by database name, optionally within an app group.
 */
using SQLite;

namespace Ixneno
{
    public interface IDatabaseConnection
    {
        SQLiteConnection DbConnection(string DatabaseName);
        SQLiteConnection DbConnection(string DatabaseName, string AppGroup);

    }
}
