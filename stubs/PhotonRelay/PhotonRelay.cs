// Stand-in for the Photon room's server (Photon Cloud): a relay on 127.0.0.1 that forwards each message a member sends to the room's other members.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Frames are an int length then the bytes. A member that joins first gets its actor number
/// (1, 2, ...) as a 4-byte frame; the first member is the host (Photon's master client).
/// </summary>
public class PhotonRelay
{
	readonly TcpListener listener;
	readonly List<NetworkStream> members = new List<NetworkStream>();
	int actorCount;

	public PhotonRelay(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(AcceptLoop) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Stop();
		lock (members)
		{
			foreach (NetworkStream member in members)
			{
				member.Socket.Shutdown(SocketShutdown.Both);
				member.Close();
			}
			members.Clear();
		}
	}

	void AcceptLoop()
	{
		try
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				client.NoDelay = true;
				NetworkStream stream = client.GetStream();
				lock (members)
				{
					members.Add(stream);
					WriteFrame(stream, BitConverter.GetBytes(++actorCount), 4);
				}
				new Thread(() => ForwardLoop(stream)) { IsBackground = true }.Start();
			}
		}
		catch (Exception)
		{
			// The listener was stopped.
		}
	}

	void ForwardLoop(NetworkStream stream)
	{
		byte[] frame;
		while ((frame = ReadFrame(stream)) != null)
		{
			lock (members)
			{
				foreach (NetworkStream member in members)
				{
					if (member != stream)
					{
						WriteFrame(member, frame, frame.Length);
					}
				}
			}
		}
		lock (members)
		{
			members.Remove(stream);
		}
	}

	public static void WriteFrame(NetworkStream stream, byte[] data, int length)
	{
		try
		{
			stream.Write(BitConverter.GetBytes(length), 0, 4);
			stream.Write(data, 0, length);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("Photon room: send failed: " + e.Message);
		}
	}

	/// <summary>
	/// The next frame, or null once the connection is closed.
	/// </summary>
	public static byte[] ReadFrame(NetworkStream stream)
	{
		byte[] header = new byte[4];
		if (!ReadFully(stream, header))
		{
			return null;
		}
		byte[] data = new byte[BitConverter.ToInt32(header, 0)];
		return ReadFully(stream, data) ? data : null;
	}

	static bool ReadFully(NetworkStream stream, byte[] data)
	{
		try
		{
			for (int read = 0, n; read < data.Length; read += n)
			{
				if ((n = stream.Read(data, read, data.Length - read)) == 0)
				{
					return false;
				}
			}
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
