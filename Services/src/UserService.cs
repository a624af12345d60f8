/*
 * User service bound to the concrete User type through its base.
 */
using Domain;
using Common;


namespace Services
{
    public class UserService : BaseUserService<User>
    {

    }
}
