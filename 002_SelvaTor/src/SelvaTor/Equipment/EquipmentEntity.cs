/*
 * Raw equipment row fields as filled by the ADO entity mapper.
 */
namespace SelvaTor.Equipment
{
  public class EquipmentEntity 
  {
    public int id;
    public string number;
    public string make;
    public string model;
    public string serialNumber;
    public EquipmentEntity()
    {
    }
  }
}
