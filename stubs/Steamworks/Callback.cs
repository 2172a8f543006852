// Stand-in for the Steamworks.NET Callback<T> (Steam client API): receives every broadcast of type T (item installed, download finished, persona changed...).
namespace Steamworks
{
	/// <summary>The untyped part of a Callback, through which the dispatcher delivers.</summary>
	public abstract class Callback
	{
		internal abstract void OnRunCallback(object data);
	}

	/// <summary>Calls its function with each broadcast of type T that SteamAPI.RunCallbacks() delivers.</summary>
	public sealed class Callback<T> : Callback
	{
		public delegate void DispatchDelegate(T param);

		DispatchDelegate func;

		Callback(DispatchDelegate func)
		{
			this.func = func;
			CallbackDispatcher.Register(typeof(T), this);
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		internal override void OnRunCallback(object data)
		{
			if (data is T param)
			{
				func?.Invoke(param);
			}
		}
	}
}
