/*
 * Base for stores that run parameterized SELECT text and map each returned row to T. Subclasses
 * set Connection and Mapper, then call GetForId or GetForNumber. Each builds one parameter and
 * goes through Read, which opens the connection, runs the command and hands the reader to
 * ReadAndMap. GetFor routes a predicate to a public method named after its caller.
 */
using System;
using System.Data;
using System.Collections.Generic;
using FentaVex.Mappers;

namespace FentaVex.Stores
{
    public abstract class ReadStoreAdo<T> : ReadStore<T> where T : new()
    {
        public abstract List<T> Get(int id);
        public abstract List<T> Get(string number);

        public List<T> GetFor(Object predicate, [System.Runtime.CompilerServices.CallerMemberName] string method = "")
        {
            // CallerMemberName supplies the calling member's name. The method found by that name
            // is invoked with the predicate as its only argument, and an unknown name yields an
            // empty list.
            var m = GetType().GetMethod(method);
            return (null != m) ? (m.Invoke(this, new Object[] { predicate }) as List<T>) : (new List<T>());
        }

        /// <summary>
        /// Read throws NullReferenceException if Connection or Mapper is still null.
        /// </summary>
        protected IDbConnection Connection; // Client responsible for init
        protected MapperAdo<T> Mapper; // Client responsible for init
        protected ParameterFactory ParameterFactory = new ParameterFactoryAdo();

        protected List<T> GetForId(string sqlCommand, int id)
        {
            return Read(
                sqlCommand
                , new List<IDbDataParameter> 
                {
                    ParameterFactory.Make("@id", id) 
                }
            );            
        }

        protected List<T> GetForNumber(string sqlCommand, string number)
        {
            // A null or blank number returns an empty list without opening the connection;
            // otherwise the number is trimmed and bound as @number.
            if (!string.IsNullOrEmpty(number))
                return Read(
                    sqlCommand
                    , new List<IDbDataParameter> 
                    { 
                        ParameterFactory.Make("@number", number.Trim())
                    }
                );
            return new List<T>();
        }

        private List<T> Read(string selectStatement, List<IDbDataParameter> ps)
        {
            if (Connection == null)
                throw new NullReferenceException("Connection");
            if (Mapper == null)
                throw new NullReferenceException("Mapper");

            if (string.IsNullOrEmpty(selectStatement))    
                return new List<T>();

            if (ps == null)
                ps = new List<IDbDataParameter>();

            List<T> results = null;
            Connection.Open();
            try
            {
                using (var cmd = Connection.CreateCommand())
                {
                    ps.ForEach(p => cmd.Parameters.Add(p));
                    cmd.CommandText = selectStatement;
                    cmd.CommandType = CommandType.Text;
                    results = ReadAndMap(cmd, Mapper);
                }
            }
            finally
            {
                // Closing in finally releases the connection even when the query or a mapper
                // throws.
                Connection.Close();
            }
            return results;
        }

        private static List<T> ReadAndMap(IDbCommand c, Mapper<IDataReader, T> m)
        {
            List<T> results = new List<T>();
            using (var d = c.ExecuteReader())
            {
                while (d.Read())
                    results.Add(m.Map(d));
            }
            return results;
        }
    }
}
