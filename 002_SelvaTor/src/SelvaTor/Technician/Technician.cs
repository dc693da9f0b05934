/*
 * Technician record that defaults to Id 0 and empty strings, so a lookup with no match still
 * returns an object. IsValid needs a positive Id and a non-empty Number.
 */
namespace SelvaTor.Technician
{
  public class Technician
  {
    public Technician()
    {
      Id = 0;
      Number = string.Empty;
      EmailAddress = string.Empty;
      NamePreferred = string.Empty;
    }
    public int Id { get; set; }
    public string EmailAddress { get; set; }
    public string NamePreferred { get; set; }
    public string Number { get; set;  }

    public bool IsValid()
    {
      return 
        Id > 0
        && !string.IsNullOrEmpty(Number)
      ;
    }
  }
}
