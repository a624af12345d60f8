namespace Domain
{
	/// <summary>
	/// Called back with a text answer, e.g. the reply of a social network request.
	/// </summary>
	public delegate void StringDelegate(string str);
}
