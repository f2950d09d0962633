/*
 * Lists of two- or three-value tuples whose extra Add overloads wrap the separate values in a new
 * tuple, which lets {a, b} collection initializers fill them.
 */
using System;
using System.Collections.Generic;
namespace RalnoNex.Clases.Sistema;
public class TupleList<T1, T2> : List<Tuple<T1, T2>>
{
    public void Add(T1 item, T2 item2)
    {
        Add(new Tuple<T1, T2>(item, item2));
    }
}
public class TupleList<T1, T2, T3> : List<Tuple<T1, T2, T3>>
{
    public void Add(T1 item, T2 item2, T3 item3)
    {
        Add(new Tuple<T1, T2, T3>(item, item2, item3));
    }
}
