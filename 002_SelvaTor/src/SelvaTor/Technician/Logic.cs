/*
 * Returns one Technician for an id, number, equipment number or ticket number. Each method gets a
 * list from the read store, keeps the first row if there is one and maps it, so no match gives a
 * default Technician. The parameterless constructor uses the session-bound ReadStore, and the
 * other accepts any store.
 */
using System.Linq;

namespace SelvaTor.Technician
{
  public class Logic
  {
    private readonly FentaVex.Stores.ReadStore<TechnicianEntity> _ReadStore;
    public Logic() : this(new ReadStore()) { }

    public Logic(FentaVex.Stores.ReadStore<TechnicianEntity> s)
    {
      _ReadStore = s;
    }

    readonly private TechnicianMapper _Mapper = new TechnicianMapper();

    public Technician Get(int technicianId)
    {
      return _Mapper.Map(_ReadStore.Get(technicianId).FirstOrDefault());
    }
    public Technician Get(string technicianNumber)
    {
      return _Mapper.Map(_ReadStore.Get(technicianNumber).FirstOrDefault());
    }
    public Technician GetForEquipmentNumber(string equipmentNumber)
    {
      return _Mapper.Map(_ReadStore.GetFor(equipmentNumber, nameof(GetForEquipmentNumber)).FirstOrDefault());
    }
    public Technician GetForTicketNumber(string ticketNumber)
    {
      return _Mapper.Map(_ReadStore.GetFor(ticketNumber, nameof(GetForTicketNumber)).FirstOrDefault());
    }
  }
}
