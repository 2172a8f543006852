// Stand-in for the Steamworks.NET CallbackDispatcher (Steam client API): queues the results of calls and the broadcast callbacks, and hands them out on the next SteamAPI.RunCallbacks().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	/// <summary>
	/// The stand-in's delivery of asynchronous results. A Steam call that completes later queues its
	/// result with QueueCallResult and returns the handle it gets; the game sets a CallResult on that
	/// handle; the next SteamAPI.RunCallbacks() hands the result to that CallResult (a result whose
	/// handle has no CallResult by then is dropped, as Steam does). A broadcast queued with
	/// QueueCallback goes to every Callback of its type. Entries are delivered in the order queued;
	/// entries queued while a frame is being delivered wait for the next frame.
	/// </summary>
	public static class CallbackDispatcher
	{
		struct PendingEntry
		{
			public SteamAPICall_t call; // Invalid for a broadcast callback
			public object data;
			public bool ioFailure;
		}

		static ulong lastCallHandle;
		static readonly Queue<PendingEntry> pendingEntries = new Queue<PendingEntry>();
		static readonly Dictionary<SteamAPICall_t, CallResult> callResultDict = new Dictionary<SteamAPICall_t, CallResult>();
		static readonly Dictionary<Type, List<Callback>> callbackDict = new Dictionary<Type, List<Callback>>();

		/// <summary>Queues the result of a call and returns the new call handle it will be delivered to.</summary>
		public static SteamAPICall_t QueueCallResult(object result, bool ioFailure = false)
		{
			lastCallHandle++;
			SteamAPICall_t call = new SteamAPICall_t(lastCallHandle);
			pendingEntries.Enqueue(new PendingEntry { call = call, data = result, ioFailure = ioFailure });
			return call;
		}

		/// <summary>Queues a broadcast for every Callback registered for the data's type.</summary>
		public static void QueueCallback(object data)
		{
			pendingEntries.Enqueue(new PendingEntry { call = SteamAPICall_t.Invalid, data = data });
		}

		internal static void Register(SteamAPICall_t call, CallResult callResult)
		{
			callResultDict[call] = callResult;
		}

		internal static void Unregister(SteamAPICall_t call, CallResult callResult)
		{
			if (callResultDict.TryGetValue(call, out CallResult registered) && registered == callResult)
			{
				callResultDict.Remove(call);
			}
		}

		internal static void Register(Type dataType, Callback callback)
		{
			if (!callbackDict.TryGetValue(dataType, out List<Callback> callbacks))
			{
				callbacks = new List<Callback>();
				callbackDict[dataType] = callbacks;
			}
			callbacks.Add(callback);
		}

		/// <summary>Delivers every entry queued before this call. A handler that throws is logged and the rest still run.</summary>
		internal static void RunFrame()
		{
			int count = pendingEntries.Count;
			for (int i = 0; i < count; i++)
			{
				PendingEntry entry = pendingEntries.Dequeue();
				if (entry.call == SteamAPICall_t.Invalid)
				{
					if (callbackDict.TryGetValue(entry.data.GetType(), out List<Callback> callbacks))
					{
						foreach (Callback callback in callbacks.ToArray())
						{
							Run(() => callback.OnRunCallback(entry.data));
						}
					}
				}
				else if (callResultDict.TryGetValue(entry.call, out CallResult callResult))
				{
					callResultDict.Remove(entry.call);
					Run(() => callResult.OnRunCallResult(entry.data, entry.ioFailure));
				}
			}
		}

		static void Run(Action handler)
		{
			try
			{
				handler();
			}
			catch (Exception e)
			{
				Debug.LogError("Steam callback threw: " + e);
			}
		}
	}
}
