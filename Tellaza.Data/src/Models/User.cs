/*
 * Plain user data holder with string fields, including a string Id. It carries no SQLite
 * attributes, and the repository creates no table for it.
 */
using Ixneno.Common;

namespace Tellaza.Data.Models
{
    public class User: IUserModel
    {
        public string Name { get; set; }

        public string SurName { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string Id { get; set; }
            }
}
