// Stand-in for the Steamworks.NET CallResult<T> (Steam client API): receives the result of one asynchronous call, set on its SteamAPICall_t handle.
using UnityEngine;

namespace Steamworks
{
	/// <summary>The untyped part of a CallResult, through which the dispatcher delivers.</summary>
	public abstract class CallResult
	{
		internal abstract void OnRunCallResult(object data, bool ioFailure);
	}

	/// <summary>
	/// Calls its function with the result of the call it was last Set on, when SteamAPI.RunCallbacks()
	/// delivers it. Setting it on a new call forgets the previous one.
	/// </summary>
	public sealed class CallResult<T> : CallResult
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate func;
		SteamAPICall_t apiCall = SteamAPICall_t.Invalid;

		CallResult(APIDispatchDelegate func)
		{
			this.func = func;
		}

		public static CallResult<T> Create(APIDispatchDelegate func)
		{
			return new CallResult<T>(func);
		}

		public void Set(SteamAPICall_t hAPICall)
		{
			if (apiCall != SteamAPICall_t.Invalid)
			{
				CallbackDispatcher.Unregister(apiCall, this);
			}
			apiCall = hAPICall;
			if (hAPICall != SteamAPICall_t.Invalid)
			{
				CallbackDispatcher.Register(hAPICall, this);
			}
		}

		/// <summary>True while a call is set and its result has not been delivered.</summary>
		public bool IsActive()
		{
			return apiCall != SteamAPICall_t.Invalid;
		}

		internal override void OnRunCallResult(object data, bool ioFailure)
		{
			apiCall = SteamAPICall_t.Invalid;
			if (!(data is T result))
			{
				Debug.LogError("CallResult<" + typeof(T).Name + "> was given a " + data?.GetType().Name);
				return;
			}
			func?.Invoke(result, ioFailure);
		}
	}
}
