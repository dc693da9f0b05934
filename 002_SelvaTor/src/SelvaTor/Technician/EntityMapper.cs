/*
 * Builds a TechnicianEntity from the current reader row using the technician query aliases. DBNull
 * strings become null, and a null reader gives an empty entity.
 */
using System.Data;
using FentaVex.Mappers;

namespace SelvaTor.Technician
{
  internal class EntityMapper : MapperAdo<TechnicianEntity>
  {
    public override TechnicianEntity Map(IDataReader r)
    {
      if (r != null)
      {
        return new TechnicianEntity
        {
          agentId = (int)r["Id"],
          agentNumber = r["Number"] as string,
          emailAddress = r["Email"] as string,
          prefFullName = r["Moniker"] as string
        };
      }
      return new TechnicianEntity();
    }
  }
}
