/*
 * Base for mappers that build one T from the current data-reader row.
 */
using System.Data;

namespace FentaVex.Mappers
{
    public abstract class MapperAdo<T> : Mapper<IDataReader, T>
    {
        public abstract T Map(IDataReader r);
    }
}
