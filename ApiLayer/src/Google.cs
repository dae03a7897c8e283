/*
 * Plain holder for a Google user's id, email, name and picture.
 */
namespace ApiLayer
{
    public class Google
    {
        public Google() { 
        }
        public string id { get; set; }
  public string email { get; set; }
        public string name { get; set; }
        public string picture { get; set; }
    }
}
