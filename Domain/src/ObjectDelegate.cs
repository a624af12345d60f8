namespace Domain
{
	/// <summary>
	/// Called back with the object the caller attached, e.g. by a message box button.
	/// </summary>
	public delegate void ObjectDelegate(object obj);
}
