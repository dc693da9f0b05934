/*
 * Holds the equipment SQL and runs it through the base class helpers GetForId and GetForNumber,
 * using the given mapper and connection. Every query inner-joins equipment to its model and make,
 * so a row with no matching model or make is not returned. Columns are aliased to Id, Number,
 * SerialNumber, Make and Model, the names EntityMapper reads.
 */
using FentaVex.Mappers;
using FentaVex.Stores;
using System.Data;
using System.Web;

namespace SelvaTor.Equipment
{
  internal class ReadStore : ReadStoreAdo<EquipmentEntity>
  {
    private const string GET = @"
select EquipmentID     as Id,
       EquipmentNumber as Number,
       SerialNumber    as SerialNumber,
       mk.Make         as Make,
       ml.Model        as Model
  from SCEquipments e
    join ICModels ml on ml.ModelID = e.ModelID
    join ICMakes mk  on mk.MakeID = ml.MakeID
";
    private const string GET_FOR_ID = @"
select EquipmentID     as Id,
       EquipmentNumber as Number,
       SerialNumber    as SerialNumber,
       mk.Make         as Make,
       ml.Model        as Model
  from SCEquipments e
    join ICModels ml on ml.ModelID = e.ModelID
    join ICMakes mk  on mk.MakeID = ml.MakeID

  where EquipmentID = @id
";
    private const string GET_FOR_NUMBER = @"
select EquipmentID     as Id,
       EquipmentNumber as Number,
       SerialNumber    as SerialNumber,
       mk.Make         as Make,
       ml.Model        as Model
  from SCEquipments e
    join ICModels ml on ml.ModelID = e.ModelID
    join ICMakes mk  on mk.MakeID = ml.MakeID

  where EquipmentNumber = @number
";
    /// <summary>
    /// Serial numbers must match exactly. If several equipment rows share one, all of them are
    /// returned and Logic keeps the first.
    /// </summary>
    private const string GET_FOR_SERIAL_NUMBER = @"
select EquipmentID     as Id,
       EquipmentNumber as Number,
       SerialNumber    as SerialNumber,
       mk.Make         as Make,
       ml.Model        as Model
  from SCEquipments e
    join ICModels ml on ml.ModelID = e.ModelID
    join ICMakes mk  on mk.MakeID = ml.MakeID

  where SerialNumber = @number
";
    /// <summary>
    /// The call's EquipmentID is looked up first. The subquery must give at most one value, and a
    /// missing call or a null EquipmentID yields no rows.
    /// </summary>
    private const string GET_FOR_TICKET_ID = @"
select EquipmentID     as Id,
       EquipmentNumber as Number,
       SerialNumber    as SerialNumber,
       mk.Make         as Make,
       ml.Model        as Model
  from SCEquipments e
    join ICModels ml on ml.ModelID = e.ModelID
    join ICMakes mk  on mk.MakeID = ml.MakeID

  where EquipmentID = (select EquipmentID from SCCalls where CallID = @id)
";
    /// <summary>
    /// Same pattern as the ticket-id query, but keyed on the call number.
    /// </summary>
    private const string GET_FOR_TICKET_NUMBER = @"
select EquipmentID     as Id,
       EquipmentNumber as Number,
       SerialNumber    as SerialNumber,
       mk.Make         as Make,
       ml.Model        as Model
  from SCEquipments e
    join ICModels ml on ml.ModelID = e.ModelID
    join ICMakes mk  on mk.MakeID = ml.MakeID

  where EquipmentID = (select EquipmentID from SCCalls where CallNumber = @number)
";

    /// <summary>
    /// The connection comes from HttpContext.Current.Session, so this constructor works only inside
    /// an ASP.NET request. Elsewhere, use the constructor that takes a mapper and a connection.
    /// </summary>
    public ReadStore() : this(new EntityMapper(), new ConnectionFactoryAdo().Make(HttpContext.Current.Session)) { }

    public ReadStore(MapperAdo<EquipmentEntity> m, IDbConnection c)
    {
      Connection = c;
      Mapper = m;
    }

    public override System.Collections.Generic.List<EquipmentEntity> Get(int id)
    {
     return GetForId(GET_FOR_ID, id);
    }

    public override System.Collections.Generic.List<EquipmentEntity> Get(string number)
    {
     return GetForNumber(GET_FOR_NUMBER, number);
    }

    public System.Collections.Generic.List<EquipmentEntity> GetForSerialNumber(string number)
    {
      return GetForNumber(GET_FOR_SERIAL_NUMBER, number);
    }

    public System.Collections.Generic.List<EquipmentEntity> GetForTicketId(int id)
    {
      return GetForId(GET_FOR_TICKET_ID, id);
    }

    public System.Collections.Generic.List<EquipmentEntity> GetForTicketNumber(string number)
    {
      return GetForNumber(GET_FOR_TICKET_NUMBER, number);
    }
  }
}
