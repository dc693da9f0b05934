/*
 * Copies a TechnicianEntity into a Technician. A null entity, such as from an empty query result,
 * gives a default Technician that fails IsValid.
 */
using FentaVex.Mappers;

namespace SelvaTor.Technician
{
  internal class TechnicianMapper : Mapper<TechnicianEntity, Technician> 
  {
    public Technician Map(TechnicianEntity e)
    {
      if (e != null)
      {
        return new Technician()
        { 
          Id = e.agentId
          , Number = e.agentNumber
          , EmailAddress = e.emailAddress
          , NamePreferred = e.prefFullName
        };
      }
      return new Technician();
    }
  }
}
