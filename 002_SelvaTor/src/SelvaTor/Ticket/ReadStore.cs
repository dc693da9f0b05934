/*
 * Runs the ticket SQL against SCCalls by CallID or exact CallNumber, aliasing columns to Id,
 * Number and Description for EntityMapper. The default constructor takes its connection from the
 * current HTTP session, so it needs an active ASP.NET request.
 */
using System.Data;
using System.Web;
using FentaVex.Mappers;
using FentaVex.Stores;

namespace SelvaTor.Ticket
{
  internal class ReadStore : ReadStoreAdo<TicketEntity> 
  {
    private const string GET = @"
select CallID     as Id,
       CallNumber as Number,
       Description
  from SCCalls
";
    private const string GET_BY_ID = @"
select CallID     as Id,
       CallNumber as Number,
       Description
  from SCCalls

  where CallID = @id
";
    private const string GET_BY_NUMBER = @"
select CallID     as Id,
       CallNumber as Number,
       Description
  from SCCalls

  where CallNumber = @number
";

    public ReadStore() : this(new EntityMapper(), new ConnectionFactoryAdo().Make(HttpContext.Current.Session)) { }

    public ReadStore(MapperAdo<TicketEntity> m, IDbConnection c)
    {
      Connection = c;
      Mapper = m;
    }

    public override System.Collections.Generic.List<TicketEntity> Get(int id)
    {
     return GetForId(GET_BY_ID, id);
    }

    public override System.Collections.Generic.List<TicketEntity> Get(string number)
    {
     return GetForNumber(GET_BY_NUMBER, number);
    }
  }
}
