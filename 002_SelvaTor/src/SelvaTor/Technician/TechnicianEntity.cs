/*
 * Raw technician row fields as filled by the ADO entity mapper.
 */
namespace SelvaTor.Technician
{
  public class TechnicianEntity 
  {
    public int agentId;
    public string agentNumber;
    public string emailAddress;
    public string prefFullName;

    public TechnicianEntity()
    {
    }
  }
}
