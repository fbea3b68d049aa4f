/*
 * Queues bytes in a growable array between a start and an end offset. Write appends, PeekInt reads
 * an int at the front without consuming it, Skip consumes, and Buffer returns a copy of the unread
 * bytes.
 */
using System;

public class ByteArrayBuffer
{
	private byte[] _data = new byte[1024];
	private int _start;
	private int _end;

	public int Length
	{
		get { return _end - _start; }
	}

	public byte[] Buffer
	{
		get
		{
			var bytes = new byte[Length];
			Array.Copy(_data, _start, bytes, 0, Length);
			return bytes;
		}
	}

	public void Write(byte[] bytes)
	{
		if (_end + bytes.Length > _data.Length)
		{
			// Moves the unread bytes to index 0 and grows the array only when needed. Example: 900
			// unread bytes plus 200 new ones gives capacity 2200.
			var data = new byte[Math.Max(_data.Length, (Length + bytes.Length) * 2)];
			Array.Copy(_data, _start, data, 0, Length);
			_end = Length;
			_start = 0;
			_data = data;
		}
		Array.Copy(bytes, 0, _data, _end, bytes.Length);
		_end += bytes.Length;
	}

	public int PeekInt()
	{
		return _data.ReadInt(_start);
	}

	public void Skip(int count)
	{
		_start += Math.Min(Math.Max(count, 0), Length);
		if (_start == _end)
		{
			_start = _end = 0;
		}
	}
}
