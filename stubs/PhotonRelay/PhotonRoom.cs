// Stand-in for the Photon room as a client sees it (PhotonNetwork, PhotonHandler): joins the relay on 127.0.0.1 (port from RELAY_PORT, default 27015) and hands received messages to the game each frame.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class PhotonRoom : MonoBehaviour
{
	public const int defaultPort = 27015;

	public int actorNumber;
	/// <summary>
	/// Called on the main thread, in Update, with each message another member sent.
	/// </summary>
	public Action<byte[]> onEvent;

	TcpClient client;
	NetworkStream stream;
	PhotonRelay relay;
	bool isClosed;
	readonly ConcurrentQueue<byte[]> incoming = new ConcurrentQueue<byte[]>();
	readonly Stopwatch frameClock = Stopwatch.StartNew();

	public static int GetPort()
	{
		string setting = Environment.GetEnvironmentVariable("RELAY_PORT");
		return string.IsNullOrEmpty(setting) ? defaultPort : int.Parse(setting);
	}

	/// <summary>
	/// Starts the relay in this process and joins it first, as the host.
	/// </summary>
	public static PhotonRoom Create(int port)
	{
		PhotonRelay relay = new PhotonRelay(port);
		PhotonRoom room = Join(port);
		room.relay = relay;
		return room;
	}

	public static PhotonRoom Join(int port)
	{
		TcpClient client = new TcpClient() { NoDelay = true };
		client.Connect("127.0.0.1", port);
		PhotonRoom room = new GameObject("PhotonRoom").AddComponent<PhotonRoom>();
		room.client = client;
		room.stream = client.GetStream();
		room.actorNumber = BitConverter.ToInt32(PhotonRelay.ReadFrame(room.stream), 0);
		new Thread(room.ReceiveLoop) { IsBackground = true }.Start();
		UnityEngine.Debug.Log("Photon room: joined on port " + port + " as actor " + room.actorNumber);
		return room;
	}

	public bool IsConnected()
	{
		return !isClosed && client.Connected;
	}

	public void Send(byte[] data, int length)
	{
		PhotonRelay.WriteFrame(stream, data, length);
	}

	public void Leave()
	{
		isClosed = true;
		client.Close();
		relay?.Stop();
		MonoBehaviour.liveBehaviours.Remove(this);
	}

	void ReceiveLoop()
	{
		byte[] frame;
		while ((frame = PhotonRelay.ReadFrame(stream)) != null)
		{
			incoming.Enqueue(frame);
		}
		isClosed = true;
	}

	/// <summary>
	/// Delivers what arrived, then keeps the frame to its real length (1/30 s), since the members'
	/// games only stay together when frames take real time, as in Unity.
	/// </summary>
	void Update()
	{
		while (incoming.TryDequeue(out byte[] data))
		{
			onEvent?.Invoke(data);
		}
		int wait = (int)(Time.deltaTime * 1000f - frameClock.ElapsedMilliseconds);
		if (wait > 0)
		{
			Thread.Sleep(wait);
		}
		frameClock.Restart();
	}
}
