/*
 * Returns one Equipment for an id, number, serial number or ticket number. Each method gets a list
 * from the read store, keeps the first row if there is one and maps it, so no match gives a
 * default Equipment. The parameterless constructor uses the session-bound ReadStore, and the other
 * accepts any store.
 */
using System.Linq;

namespace SelvaTor.Equipment
{
  public class Logic
  {
    private readonly FentaVex.Stores.ReadStore<EquipmentEntity> _ReadStore;
    public Logic() : this(new ReadStore()) { }

    public Logic(FentaVex.Stores.ReadStore<EquipmentEntity> s)
    {
      _ReadStore = s;
    }

    readonly private EquipmentMapper _Mapper = new EquipmentMapper();

    public Equipment Get(int equipmentId)
    {
      return _Mapper.Map(_ReadStore.Get(equipmentId).FirstOrDefault());
    }
    public Equipment Get(string equipmentNumber)
    {
      return _Mapper.Map(_ReadStore.Get(equipmentNumber).FirstOrDefault());
    }
    public Equipment GetForSerialNumber(string serialNumber)
    {
      return _Mapper.Map(_ReadStore.GetFor(serialNumber, nameof(GetForSerialNumber)).FirstOrDefault());
    }
    public Equipment GetForTicketNumber(string ticketNumber)
    {
      return _Mapper.Map(_ReadStore.GetFor(ticketNumber, nameof(GetForTicketNumber)).FirstOrDefault());
    }
  }
}
