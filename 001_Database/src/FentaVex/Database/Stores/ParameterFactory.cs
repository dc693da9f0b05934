/*
 * Contract for creating a named command parameter, with direction, precision, scale, size and type
 * optional.
 */
using System.Data;

namespace FentaVex.Stores
{
    public interface ParameterFactory
    {
        IDbDataParameter Make(
            string name, object value
            , ParameterDirection direction = ParameterDirection.Input
            , byte precision = 0, byte scale = 0
            , int? size = null
            , DbType? dbtype = null
        );
    }
}
