/*
 * Creates SqlParameter objects, rejecting blank names and null values and trimming the name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace FentaVex.Stores
{
    public class ParameterFactoryAdo : ParameterFactory
    {
        public IDbDataParameter Make(
            string name, object value
            , ParameterDirection direction = ParameterDirection.Input
            , Byte precision = 0, Byte scale = 0
            , Int32? size = null
            , DbType? dbtype = null
        )
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("name");
            // A null value throws, so a database null has to be passed as DBNull.Value.
            if (value == null)
                throw new ArgumentException("value");

            var p = new SqlParameter()
            {
                ParameterName = name.Trim()
                , Value = value
                , Direction = direction
                , Precision = precision
                , Scale = scale
            };
            // Size and DbType are overwritten only when given; otherwise the SqlParameter keeps
            // what it inferred from the assigned value.
            p.Size = size ?? p.Size;
            p.DbType = dbtype ?? p.DbType;
            return p;
        }
    }
}
