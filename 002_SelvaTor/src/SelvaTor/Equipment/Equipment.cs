/*
 * Equipment record that defaults to Id 0 and empty strings, so a lookup with no match still
 * returns an object. IsValid needs a positive Id and a non-empty Number.
 */
namespace SelvaTor.Equipment
{
  public class Equipment
  {
    public Equipment()
    {
      Id = 0;
      Number = string.Empty;
      Make = string.Empty;
      Model = string.Empty;
      SerialNumber = string.Empty;
    }
    public int Id { get; set; }
    public string Number { get; set; }
    public string Make { get; set; }
    public string Model { get; set; }
    public string SerialNumber { get; set; }

    public bool IsValid()
    {
      return 
        Id > 0
        && !string.IsNullOrEmpty(Number)
      ;
    }
  }
}
