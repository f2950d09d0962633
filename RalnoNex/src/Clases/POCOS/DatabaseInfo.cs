/*
 * Holds a single database name; no other database detail is kept.
 */
namespace RalnoNex.Clases.POCOS
{
    public class DatabaseInfo
    {
        public string Name { get; set; }
    }
}
