/// <summary>
/// The engine of a train.
/// </summary>
public class TrainEngine : TrainCar
{
	public TrainEngineID typeId
	{
		get { return (TrainEngineID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}
}
