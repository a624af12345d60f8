/*
 * Callback signature taking a command-result client and a list of Results.
 */
using System.Collections.Generic;

namespace Domain.ClientServer
{
	public delegate void ResultResponseHandler(ICommandResultClient client, IList<Result> results);
}
