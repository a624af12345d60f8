/*
 * Callback signature taking a base connection and a text string.
 */
namespace Domain.ClientServer
{
	public delegate void ResponseHandler(IBaseConnection conn, string txt);
}
