/*
 * Copies an EquipmentEntity into an Equipment. A null entity, such as from an empty query result,
 * gives a default Equipment that fails IsValid.
 */
using FentaVex.Mappers;

namespace SelvaTor.Equipment
{
  internal class EquipmentMapper : Mapper<EquipmentEntity, Equipment> 
  {
    public Equipment Map(EquipmentEntity e)
    {
      if (e != null)
      {
        return new Equipment()
        { 
          Id = e.id
          , Number = e.number
          , Make = e.make
          , Model = e.model
          , SerialNumber = e.serialNumber
        };
      }
      return new Equipment();
    }
  }
}
