/*
 * Builds an EquipmentEntity from the current reader row using the equipment query aliases. DBNull
 * strings become null, and a null reader gives an empty entity.
 */
using System.Data;
using FentaVex.Mappers;

namespace SelvaTor.Equipment
{
  internal class EntityMapper : MapperAdo<EquipmentEntity>
  {
    public override EquipmentEntity Map(IDataReader r)
    {
      if (r != null)
      {
        return new EquipmentEntity
        {
          id = (int)r["Id"],
          number = r["Number"] as string,
          make = r["Make"] as string,
          model = r["Model"] as string,
          serialNumber = r["SerialNumber"] as string
        };
      }
      return new EquipmentEntity();
    }
  }
}
