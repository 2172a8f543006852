/// <summary>
/// A hopper (goods car) of a train.
/// </summary>
public class TrainHopper : TrainCar
{
	public TrainHopperID typeId
	{
		get { return (TrainHopperID)byteTypeId; }
		set { byteTypeId = (byte)value; }
	}
}
