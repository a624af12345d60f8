/*
 * Concrete user data service bound to the base DataUser and DataUserFull types.
 */
using Domain;

namespace Services
{
    public class StubUserDataService : UserDataService<DataUser, DataUserFull>
    {
    }
}
