/*
 * Copies a TicketEntity into a Ticket, leaving SelfUrl empty. A null entity gives a default
 * Ticket.
 */
using FentaVex.Mappers;

namespace SelvaTor.Ticket
{
  public class TicketMapper : Mapper<TicketEntity, Ticket> 
  {
    public Ticket Map(TicketEntity e)
    {
      if (e != null)
      {
        return new Ticket()
        { 
          Id = e.id
          , Number = e.number
          , Description = e.description
        };
      }
      return new Ticket();
    }
  }
}
