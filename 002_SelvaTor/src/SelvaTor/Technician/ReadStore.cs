/*
 * Holds the technician SQL and runs it through the base class helpers GetForId and GetForNumber,
 * using the given mapper and connection. Every query joins SCTechnicians to SHAgents and
 * PREmployees on the technician id and requires Active = 1 in all three, so an inactive technician
 * is never returned. Columns are aliased to Id, Number, Email and Moniker, the names EntityMapper
 * reads.
 */
using FentaVex.Mappers;
using FentaVex.Stores;
using System.Data;
using System.Web;

namespace SelvaTor.Technician
{
  internal class ReadStore : ReadStoreAdo<TechnicianEntity>
  {
    private const string GET = @"
select TechnicianID as Id,
       AgentNumber as Number,
       Email as Email,
       PrefFullName as Moniker
  from SCTechnicians t
    join SHAgents a on a.AgentID = t.TechnicianID
                       and t.Active = 1
                       and a.Active = 1
    join PREmployees e on e.EmployeeID = t.TechnicianID
                          and e.Active = 1
";
    private const string GET_FOR_ID = @"
select TechnicianID as Id,
       AgentNumber as Number,
       Email as Email,
       PrefFullName as Moniker
  from SCTechnicians t
    join SHAgents a on a.AgentID = t.TechnicianID
                       and t.Active = 1
                       and a.Active = 1
    join PREmployees e on e.EmployeeID = t.TechnicianID
                          and e.Active = 1

  where TechnicianID = @id
";
    private const string GET_FOR_NUMBER = @"
select TechnicianID as Id,
       AgentNumber as Number,
       Email as Email,
       PrefFullName as Moniker
  from SCTechnicians t
    join SHAgents a on a.AgentID = t.TechnicianID
                       and t.Active = 1
                       and a.Active = 1
    join PREmployees e on e.EmployeeID = t.TechnicianID
                          and e.Active = 1

  where AgentNumber = @number
";
    /// <summary>
    /// The technician id stored on the call is looked up first and matched against AgentID, which
    /// the join makes equal to TechnicianID. The subquery must give at most one value, and a
    /// missing call or a null TechnicianID yields no rows.
    /// </summary>
    private const string GET_FOR_TICKET_ID = @"
select TechnicianID as Id,
       AgentNumber as Number,
       Email as Email,
       PrefFullName as Moniker
  from SCTechnicians t
    join SHAgents a on a.AgentID = t.TechnicianID
                       and t.Active = 1
                       and a.Active = 1
    join PREmployees e on e.EmployeeID = t.TechnicianID
                          and e.Active = 1

  where AgentID = (select TechnicianID from SCCalls where CallID = @id)
";
    /// <summary>
    /// Same pattern keyed on the equipment number, so the result is the technician recorded on that
    /// equipment row, if still active.
    /// </summary>
    private const string GET_FOR_EQUIPMENT_NUMBER = @"
select TechnicianID as Id,
       AgentNumber as Number,
       Email as Email,
       PrefFullName as Moniker
  from SCTechnicians t
    join SHAgents a on a.AgentID = t.TechnicianID
                       and t.Active = 1
                       and a.Active = 1
    join PREmployees e on e.EmployeeID = t.TechnicianID
                          and e.Active = 1

  where AgentID = (select TechnicianID from SCEquipments where EquipmentNumber = @number)
";
    /// <summary>
    /// Same pattern keyed on the call number instead of the CallID.
    /// </summary>
    private const string GET_FOR_TICKET_NUMBER = @"
select TechnicianID as Id,
       AgentNumber as Number,
       Email as Email,
       PrefFullName as Moniker
  from SCTechnicians t
    join SHAgents a on a.AgentID = t.TechnicianID
                       and t.Active = 1
                       and a.Active = 1
    join PREmployees e on e.EmployeeID = t.TechnicianID
                          and e.Active = 1

  where AgentID = (select TechnicianID from SCCalls where CallNumber = @number)
";

    /// <summary>
    /// The connection comes from HttpContext.Current.Session, so this constructor works only inside
    /// an ASP.NET request. Elsewhere, use the constructor that takes a mapper and a connection.
    /// </summary>
    public ReadStore() : this(new EntityMapper(), new ConnectionFactoryAdo().Make(HttpContext.Current.Session)) { }

    public ReadStore(MapperAdo<TechnicianEntity> m, IDbConnection c)
    {
      Connection = c;
      Mapper = m;
    }

    public override System.Collections.Generic.List<TechnicianEntity> Get(int id)
    {
     return GetForId(GET_FOR_ID, id);
    }

    public override System.Collections.Generic.List<TechnicianEntity> Get(string number)
    {
     return GetForNumber(GET_FOR_NUMBER, number);
    }

    public System.Collections.Generic.List<TechnicianEntity> GetForEquipmentNumber(string number)
    {
      return GetForNumber(GET_FOR_EQUIPMENT_NUMBER, number);
    }

    public System.Collections.Generic.List<TechnicianEntity> GetForTicketId(int id)
    {
      return GetForId(GET_FOR_TICKET_ID, id);
    }

    public System.Collections.Generic.List<TechnicianEntity> GetForTicketNumber(string number)
    {
      return GetForNumber(GET_FOR_TICKET_NUMBER, number);
    }
  }
}
