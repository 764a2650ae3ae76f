/*
 * Declares the fields of a user record: id, email, display name, title and user name.
 */
namespace ZendeNex
{
    public abstract class RalleMexUser
    {
        protected RalleMexUser()
        {
        }

        public string user_id;
        public string email;
        public string displayname;
        public string title;
        public string username;
    }
}
