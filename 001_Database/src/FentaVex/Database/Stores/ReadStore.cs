/*
 * Read contract that returns lists of T by integer id, by number string, or by a caller-named
 * query.
 */
using System;
using System.Collections.Generic;

namespace FentaVex.Stores
{
    public interface ReadStore<T>
    {
        List<T> Get(int id);
        List<T> Get(string number);
        List<T> GetFor(Object predicate, [System.Runtime.CompilerServices.CallerMemberName] string method = "");
    }
}
