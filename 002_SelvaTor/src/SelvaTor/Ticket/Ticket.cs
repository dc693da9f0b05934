namespace SelvaTor.Ticket
{
  /// <summary>
  /// IsValid checks only Id and Number; SelfUrl is set only by Logic.Get(string).
  /// </summary>
  public class Ticket
  {
    public Ticket()
    {
      Id = 0;
      Description = string.Empty;
      Number = string.Empty;
      SelfUrl = string.Empty;

    }
    public int Id { get; set; }
    public string Number { get; set; }
    public string Description { get; set; }

    /// <summary>
    /// This URL may be used to directly access this service ticket.
    /// </summary>
    public string SelfUrl { get; set; }

    public bool IsValid()
    {
      return 
        Id > 0
        && !string.IsNullOrEmpty(Number)
      ;
    }
  }
}
