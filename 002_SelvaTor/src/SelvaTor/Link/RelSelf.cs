/*
 * Link relations deserialized from JSON, each holding only an href.
 */
namespace SelvaTor.Link
{
  public class Links
  {
      public Link items;
      public Link notes;
      public Link self;
      public Link ticket;
      public class Link
      {
        public string href;
    }
  }
}
