using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Writes values into a byte buffer and reads them back. Every Encode returns the offset just past
/// what it wrote and every Decode the offset just past what it read, so calls chain. Numbers are
/// little-endian; enums are written as an int; a string, array or list starts with an int count,
/// -1 meaning null. Nothing checks capacity: the caller must size the buffer.
/// </summary>
public static class DataEncoder
{
#region Primitives
	public static int Encode(int value, byte[] buffer, int offset)
	{
		BinaryPrimitives.WriteInt32LittleEndian(buffer.AsSpan(offset), value);
		return offset + 4;
	}

	public static int Decode(out int value, byte[] buffer, int offset)
	{
		value = BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(offset));
		return offset + 4;
	}

	public static int Encode(float value, byte[] buffer, int offset)
	{
		BinaryPrimitives.WriteSingleLittleEndian(buffer.AsSpan(offset), value);
		return offset + 4;
	}

	public static int Decode(out float value, byte[] buffer, int offset)
	{
		value = BinaryPrimitives.ReadSingleLittleEndian(buffer.AsSpan(offset));
		return offset + 4;
	}

	public static int Encode(bool value, byte[] buffer, int offset)
	{
		buffer[offset] = value ? (byte)1 : (byte)0;
		return offset + 1;
	}

	public static int Decode(out bool value, byte[] buffer, int offset)
	{
		value = buffer[offset] != 0;
		return offset + 1;
	}

	public static int Encode(byte value, byte[] buffer, int offset)
	{
		buffer[offset] = value;
		return offset + 1;
	}

	public static int Decode(out byte value, byte[] buffer, int offset)
	{
		value = buffer[offset];
		return offset + 1;
	}

	public static int Encode(ulong value, byte[] buffer, int offset)
	{
		BinaryPrimitives.WriteUInt64LittleEndian(buffer.AsSpan(offset), value);
		return offset + 8;
	}

	public static int Decode(out ulong value, byte[] buffer, int offset)
	{
		value = BinaryPrimitives.ReadUInt64LittleEndian(buffer.AsSpan(offset));
		return offset + 8;
	}

	/// <summary>
	/// Byte count as an int (-1 for null), then the UTF-8 bytes.
	/// </summary>
	public static int Encode(string value, byte[] buffer, int offset)
	{
		if (value == null)
		{
			return Encode(-1, buffer, offset);
		}

		int count = Encoding.UTF8.GetBytes(value, 0, value.Length, buffer, offset + 4);
		offset = Encode(count, buffer, offset);
		return offset + count;
	}

	public static int Decode(out string value, byte[] buffer, int offset)
	{
		offset = Decode(out int count, buffer, offset);
		if (count < 0)
		{
			value = null;
			return offset;
		}

		value = Encoding.UTF8.GetString(buffer, offset, count);
		return offset + count;
	}

	/// <summary>
	/// Any enum, written as its int value.
	/// </summary>
	public static int Encode<T>(T value, byte[] buffer, int offset) where T : struct, Enum
	{
		return Encode((int)Convert.ToInt64(value), buffer, offset);
	}

	public static int Decode<T>(out T value, byte[] buffer, int offset) where T : struct, Enum
	{
		offset = Decode(out int intValue, buffer, offset);
		value = (T)Enum.ToObject(typeof(T), intValue);
		return offset;
	}
#endregion

#region Arrays and string lists
	/// <summary>
	/// Writes the first count bytes of data (all of it when count is negative), preceded by the
	/// count; a null array is written as -1.
	/// </summary>
	public static int Encode(byte[] data, byte[] buffer, int offset, int count = -1)
	{
		if (data == null)
		{
			return Encode(-1, buffer, offset);
		}

		if (count < 0)
		{
			count = data.Length;
		}

		offset = Encode(count, buffer, offset);
		Buffer.BlockCopy(data, 0, buffer, offset, count);
		return offset + count;
	}

	public static int Decode(out byte[] data, byte[] buffer, int offset)
	{
		offset = Decode(out int count, buffer, offset);
		if (count < 0)
		{
			data = null;
			return offset;
		}

		data = new byte[count];
		Buffer.BlockCopy(buffer, offset, data, 0, count);
		return offset + count;
	}

	public static int Encode(List<string> list, byte[] buffer, int offset)
	{
		if (list == null)
		{
			return Encode(-1, buffer, offset);
		}

		offset = Encode(list.Count, buffer, offset);
		for (int i = 0; i < list.Count; i++)
		{
			offset = Encode(list[i], buffer, offset);
		}
		return offset;
	}

	public static int Decode(out List<string> list, byte[] buffer, int offset)
	{
		offset = Decode(out int count, buffer, offset);
		if (count < 0)
		{
			list = null;
			return offset;
		}

		list = new List<string>(count);
		for (int i = 0; i < count; i++)
		{
			offset = Decode(out string value, buffer, offset);
			list.Add(value);
		}
		return offset;
	}
#endregion

#region Value collections
	public static int Encode(int[] values, byte[] buffer, int offset)
	{
		offset = Encode(values != null ? values.Length : -1, buffer, offset);
		for (int i = 0; values != null && i < values.Length; i++)
		{
			offset = Encode(values[i], buffer, offset);
		}
		return offset;
	}

	public static int Decode(out int[] values, byte[] buffer, int offset)
	{
		offset = Decode(out int count, buffer, offset);
		values = count < 0 ? null : new int[count];
		for (int i = 0; i < count; i++)
		{
			offset = Decode(out values[i], buffer, offset);
		}
		return offset;
	}

	public static int Encode(List<int> values, byte[] buffer, int offset)
	{
		return Encode(values?.ToArray(), buffer, offset);
	}

	public static int Decode(out List<int> values, byte[] buffer, int offset)
	{
		offset = Decode(out int[] array, buffer, offset);
		values = array != null ? new List<int>(array) : null;
		return offset;
	}

	/// <summary>
	/// Enum-keyed counts: the count, then each key and value.
	/// </summary>
	public static int EncodeDict<K>(Dictionary<K, int> dict, byte[] buffer, int offset) where K : struct, Enum
	{
		offset = Encode(dict.Count, buffer, offset);
		foreach (KeyValuePair<K, int> kvp in dict)
		{
			offset = Encode(kvp.Key, buffer, offset);
			offset = Encode(kvp.Value, buffer, offset);
		}
		return offset;
	}

	public static int DecodeDict<K>(out Dictionary<K, int> dict, byte[] buffer, int offset) where K : struct, Enum
	{
		offset = Decode(out int count, buffer, offset);
		dict = new Dictionary<K, int>();
		for (int i = 0; i < count; i++)
		{
			offset = Decode(out K key, buffer, offset);
			offset = Decode(out int value, buffer, offset);
			dict[key] = value;
		}
		return offset;
	}

	public static int EncodeHash<K>(HashSet<K> hash, byte[] buffer, int offset) where K : struct, Enum
	{
		offset = Encode(hash.Count, buffer, offset);
		foreach (K key in hash)
		{
			offset = Encode(key, buffer, offset);
		}
		return offset;
	}

	public static int DecodeHash<K>(out HashSet<K> hash, byte[] buffer, int offset) where K : struct, Enum
	{
		offset = Decode(out int count, buffer, offset);
		hash = new HashSet<K>();
		for (int i = 0; i < count; i++)
		{
			offset = Decode(out K key, buffer, offset);
			hash.Add(key);
		}
		return offset;
	}
#endregion

#region Serialisable objects
	/// <summary>
	/// A bool saying whether the object is there, then the object's own data.
	/// </summary>
	public static int EncodeObj<T>(T obj, byte[] buffer, int offset) where T : ISerialisable
	{
		if (obj == null)
		{
			return Encode(false, buffer, offset);
		}

		offset = Encode(true, buffer, offset);
		return obj.Serialise(buffer, offset);
	}

	public static int DecodeObj<T>(out T obj, byte[] buffer, int offset) where T : ISerialisable, new()
	{
		offset = Decode(out bool hasObj, buffer, offset);
		if (!hasObj)
		{
			obj = default(T);
			return offset;
		}

		T result = new T();
		offset = result.Deserialise(buffer, offset);
		obj = result;
		return offset;
	}

	/// <summary>
	/// The count, then each element's data. Every element is read back as T, so use EncodeExtList
	/// when the list holds subclasses.
	/// </summary>
	public static int EncodeList<T>(List<T> list, byte[] buffer, int offset) where T : ISerialisable
	{
		if (list == null)
		{
			return Encode(-1, buffer, offset);
		}

		offset = Encode(list.Count, buffer, offset);
		for (int i = 0; i < list.Count; i++)
		{
			offset = list[i].Serialise(buffer, offset);
		}
		return offset;
	}

	public static int DecodeList<T>(out List<T> list, byte[] buffer, int offset) where T : ISerialisable, new()
	{
		offset = Decode(out int count, buffer, offset);
		if (count < 0)
		{
			list = null;
			return offset;
		}

		list = new List<T>(count);
		for (int i = 0; i < count; i++)
		{
			T item = new T();
			offset = item.Deserialise(buffer, offset);
			list.Add(item);
		}
		return offset;
	}

	/// <summary>
	/// The count, then for each element the full name of its own class followed by its data, so
	/// DecodeExtList recreates the same subclass.
	/// </summary>
	public static int EncodeExtList<T>(List<T> list, byte[] buffer, int offset) where T : ISerialisable
	{
		if (list == null)
		{
			return Encode(-1, buffer, offset);
		}

		offset = Encode(list.Count, buffer, offset);
		for (int i = 0; i < list.Count; i++)
		{
			offset = Encode(list[i].GetType().FullName, buffer, offset);
			offset = list[i].Serialise(buffer, offset);
		}
		return offset;
	}

	public static int DecodeExtList<T>(out List<T> list, byte[] buffer, int offset) where T : ISerialisable
	{
		offset = Decode(out int count, buffer, offset);
		if (count < 0)
		{
			list = null;
			return offset;
		}

		list = new List<T>(count);
		for (int i = 0; i < count; i++)
		{
			offset = Decode(out string typeName, buffer, offset);
			T item = (T)Activator.CreateInstance(Type.GetType(typeName, true), true);
			offset = item.Deserialise(buffer, offset);
			list.Add(item);
		}
		return offset;
	}

	/// <summary>
	/// The key count, then for each key the key and its list as EncodeList writes it.
	/// </summary>
	public static int EncodeIntListDict<T>(Dictionary<int, List<T>> dict, byte[] buffer, int offset) where T : ISerialisable
	{
		if (dict == null)
		{
			return Encode(-1, buffer, offset);
		}

		offset = Encode(dict.Count, buffer, offset);
		foreach (KeyValuePair<int, List<T>> kvp in dict)
		{
			offset = Encode(kvp.Key, buffer, offset);
			offset = EncodeList(kvp.Value, buffer, offset);
		}
		return offset;
	}

	public static int DecodeIntListDict<T>(out Dictionary<int, List<T>> dict, byte[] buffer, int offset) where T : ISerialisable, new()
	{
		offset = Decode(out int count, buffer, offset);
		if (count < 0)
		{
			dict = null;
			return offset;
		}

		dict = new Dictionary<int, List<T>>(count);
		for (int i = 0; i < count; i++)
		{
			offset = Decode(out int key, buffer, offset);
			offset = DecodeList(out List<T> list, buffer, offset);
			dict[key] = list;
		}
		return offset;
	}
#endregion

#region Entity references
	/// <summary>
	/// Entities are written as their uids only; the reader resolves them once every entity exists.
	/// </summary>
	public static int EncodeEntities(IReadOnlyCollection<Entity> entities, byte[] buffer, int offset)
	{
		if (entities == null)
		{
			return Encode(-1, buffer, offset);
		}

		offset = Encode(entities.Count, buffer, offset);
		foreach (Entity entity in entities)
		{
			offset = Encode(entity.uid, buffer, offset);
		}
		return offset;
	}

	/// <summary>
	/// One entity as its uid, -1 for none.
	/// </summary>
	public static int EncodeEntity(Entity entity, byte[] buffer, int offset)
	{
		return Encode(entity != null ? entity.uid : -1, buffer, offset);
	}

	public static int DecodeEntities(out int[] uids, byte[] buffer, int offset)
	{
		offset = Decode(out int count, buffer, offset);
		if (count < 0)
		{
			uids = null;
			return offset;
		}

		uids = new int[count];
		for (int i = 0; i < count; i++)
		{
			offset = Decode(out uids[i], buffer, offset);
		}
		return offset;
	}
#endregion
}
