/*
 * A mutable pair of two typed values. The parameterless constructor sets both to their defaults,
 * such as null or 0.
 */
namespace RalnoNex.Clases.POCOS
{
    public class Tupla2<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }

        public Tupla2()
        {
            this.Item1 = default(T1);
            this.Item2 = default(T2);
        }

        public Tupla2(T1 Item1, T2 Item2)
        {
            this.Item1 = Item1;
            this.Item2 = Item2;
        }
    }
}
