/*
 * Builds a TicketEntity from the current reader row using the ticket query aliases. DBNull strings
 * become null, and a null reader gives an empty entity.
 */
using System.Data;
using FentaVex.Mappers;

namespace SelvaTor.Ticket
{
  internal class EntityMapper : MapperAdo<TicketEntity>
  {
    public override TicketEntity Map(IDataReader r)
    {
      if (r != null)
      {
        return new TicketEntity
        {
          id = (int)r["Id"],
          number = r["Number"] as string,
          description = r["Description"] as string
        };
      }
      return new TicketEntity();
    }
  }
}
