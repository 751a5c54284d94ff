/*
 * Base row type whose Id SQLite assigns on insert as an auto-incremented primary key.
 */
using SQLite;

namespace Ixtelio
{
    public class TableEntity : ITableEntity
    {
        public TableEntity() { }

        [PrimaryKey, Unique, AutoIncrement]
        public int Id { get; set; }
    }
}
