public static class SerialiseUtils
{
	/// <summary>
	/// Writes the object from the start of the buffer and returns the byte count.
	/// </summary>
	public static int GetSerialisation(ISerialisable obj, byte[] buffer)
	{
		return obj.Serialise(buffer, 0);
	}
}
