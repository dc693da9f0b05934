using System.Threading.Tasks;
using Xunit;

namespace SelvaTor.Tests
{
  public class LookupTests
  {
    [Fact]
    public void TicketByIdOrEmptyForAnUnknownId()
    {
      var logic = Database.Open(() => new Ticket.Logic());

      var ticket = logic.Get(101);
      Assert.Equal("T-1001", ticket.Number);
      Assert.Equal("Copier jams on tray 2", ticket.Description);

      // An unknown id gives back an empty ticket with Id 0 rather than null.
      var unknown = logic.Get(999);
      Assert.Equal(0, unknown.Id);
      Assert.False(unknown.IsValid());
    }

    [Fact]
    public async Task TicketByNumberWithItsOwnUrlFromTheGateway()
    {
      var logic = Database.Open(() => new Ticket.Logic());

      var ticket = await logic.Get("T-1001");
      Assert.Equal("Copier jams on tray 2", ticket.Description);
      Assert.Equal("https://localhost/apis/v1/services/servicetickets/accounts/D100/tickets/T-1001", ticket.SelfUrl);

      Assert.False((await logic.Get("")).IsValid());
      Assert.Equal("", (await logic.Get("T-9999")).SelfUrl);
    }

    [Fact]
    public void EquipmentByIdNumberSerialNumberAndTicketNumberThroughOneLogic()
    {
      var logic = Database.Open(() => new Equipment.Logic());

      var equipment = logic.Get(10);
      Assert.Equal("E-10", equipment.Number);
      Assert.Equal("SN-AAA", equipment.SerialNumber);
      Assert.Equal("Canon", equipment.Make);
      Assert.Equal("imageRUNNER C5550", equipment.Model);

      Assert.Equal(11, logic.Get("E-11").Id);
      Assert.Equal(11, logic.GetForTicketNumber("T-1001").Id);
      Assert.Equal(11, logic.GetForSerialNumber("SN-BBB").Id);
    }

    [Fact]
    public void TechnicianByIdNumberEquipmentNumberAndTicketNumberThroughOneLogic()
    {
      var logic = Database.Open(() => new Technician.Logic());

      var technician = logic.Get(7);
      Assert.Equal("A-7", technician.Number);
      Assert.Equal("pat@dealer.example", technician.EmailAddress);
      Assert.Equal("Pat Doe", technician.NamePreferred);

      Assert.Equal(7, logic.Get("A-7").Id);
      Assert.Equal(7, logic.GetForTicketNumber("T-1002").Id);
      Assert.Equal(7, logic.GetForEquipmentNumber("E-10").Id);
    }

    [Fact]
    public void InactiveTechnicianOrAgentIsNotFound()
    {
      var logic = Database.Open(() => new Technician.Logic());

      Assert.False(logic.Get(8).IsValid());
      // The technician of T-1001 is inactive, so the lookup fails, while T-1002 finds technician
      // 7.
      Assert.False(logic.GetForTicketNumber("T-1001").IsValid());
    }
  }
}
