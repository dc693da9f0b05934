/*
 * Raw ticket row fields as filled by the ADO entity mapper.
 */
namespace SelvaTor.Ticket
{
  public class TicketEntity 
  {
    public int id;
    public string number;
    public string description;
    public TicketEntity()
    {
    }
  }
}
