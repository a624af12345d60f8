namespace Services
{
	/// <summary>
	/// One screen on the screen service's stack: the name it was asked for by and its screen object.
	/// </summary>
	public class ScreenStackItem<T>
	{
		public string Name { get; set; }
		public T Screen { get; set; }
	}
}
