/*
 * Wraps a TCP socket as a DataStream driven from Unity's main thread. Connect starts an
 * asynchronous connect and waits frame by frame until ConnectCallback marks it connected, an error
 * is recorded or the timeout runs out, then starts the Poll coroutine. ReceiveCallback runs off
 * the main thread: it copies each read chunk into a queue guarded by _thisLock and re-arms itself,
 * so Receive only dequeues. A zero-byte read sets _remoteClosed, which ends polling and lets
 * Receive close the stream. Exceptions are kept in _error by OnException, and Close, Send and
 * Receive check it first through CheckIfError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class SocketDataStream : DataStream
{
    /// <summary>
    /// Linger time in seconds set in ConnectCallback; Close replaces it with lingering disabled.
    /// </summary>
    public const int LINGER_STATE_TIMEOUT = 2;
    public const int BUFFER_SIZE = 1024;
    /// <summary>
    /// One buffer serves every BeginReceive; ReceiveCallback copies the bytes read out of it before
    /// starting the next read into it.
    /// </summary>
    public byte[] _buffer = new byte[BUFFER_SIZE];
    private readonly string _hostName;
    private readonly ushort _port;
    private Socket _socket;
    /// <summary>
    /// Volatile because socket callbacks write these flags on other threads while coroutines read
    /// them on the main thread.
    /// </summary>
    private volatile bool _isConnected;
    private volatile bool _remoteClosed;
    /// <summary>
    /// Touched only by Receive on the main thread, so it counts empty polls after the remote close.
    /// </summary>
    private bool _remoteCloseSeen;
    private string _error;
    /// <summary>
    /// Set together with _shutdown by Close; Poll, Send, ReceiveCallback and SendCallback stop
    /// working once they see it.
    /// </summary>
    private bool _pendingClosing;
    private bool _shutdown;
    private IAsyncResult _lastSend;
    /// <summary>
    /// Set only by ReceiveCallback when the peer closes; Poll waits on it without blocking by
    /// testing it once per frame.
    /// </summary>
    private readonly ManualResetEvent _receiveDone = new ManualResetEvent(false);

    /// <summary>
    /// Each entry is the bytes of one socket read, up to BUFFER_SIZE, not one protocol message; all
    /// access is under _thisLock.
    /// </summary>
    private readonly Queue<byte[]> _queue = new Queue<byte[]>();
    private readonly object _thisLock = new object();

    public SocketDataStream(string hostName, ushort port)
    {
        _hostName = hostName;
        _port = port;

        // Set this to true to handle networking messages, otherwise the game will not be aware of disconnected socket before sending message
        Application.runInBackground = true;
    }

    public override string Error => _error;

    public override void Close()
    {
        try
        {
	        // With an error recorded, Close only reports it and returns, so the socket is not shut
	        // down and OnClose is not raised.
	        if(CheckIfError("CLOSE"))
	        	return;
        	
            if (_socket != null && !_pendingClosing)
            {
                _socket.LingerState = new LingerOption(false, 0);

                // A socket that is not connected gets OnError instead of OnClose and is left
                // unclosed.
                if (!_socket.Connected)
                {
                    Debug.LogError("Socket is not connected - can't close the socket");
                    if (OnError != null)
					    OnError();
                    return;
                }

                // The flags are set right after Shutdown, so that receive and send completions
                // arriving from here on are ignored.
                _socket.Shutdown(SocketShutdown.Both);
                _shutdown = true;
                _pendingClosing = true;

                _socket.Disconnect(false);

                // The socket is released only if Disconnect left it unconnected; otherwise _socket
                // stays set with _pendingClosing true.
                if (!_socket.Connected)
                {
                    _socket.Close();
                    _socket = null;
                    _isConnected = false;
                }
            }

            if (_receiveDone != null)
            {
                _receiveDone.Close();
            }

            // Raised on every Close that gets past the error check, including repeated calls and
            // calls made when no socket exists.
            if (OnClose != null)
            {
                OnClose();
            }
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    /// <summary>
    /// Coroutine; the caller must run it for the connect to finish and for polling to begin.
    /// </summary>
    public override IEnumerator Connect(float time)
    {
	    try
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The socket itself is the async state, so ConnectCallback works on the same instance.
            _socket.BeginConnect(_hostName, _port, ConnectCallback, _socket);
        }
        catch (Exception exception)
        {
            OnException(exception);
            yield break;
        }

        // Counts down by frame time, e.g. time 5 at 60 frames per second gives up after about 300
        // frames.
        var timeout = time;

        while (true)
        {
            yield return new WaitForEndOfFrame();

            // An exception in ConnectCallback ends the wait here; Poll is still started but quits
            // at once because OnException cleared _socket.
            if (CheckIfError("CONNECT"))
                break;

            if (_isConnected)
                break;

            // Close ran while the connect was still pending.
            if (_pendingClosing || _shutdown)
            {
                _error = "Socket closed before timeout on port: " + _port;
                Debug.LogError(_error);
                yield break;
            }

            timeout -= Time.deltaTime;
            if (timeout <= 0)
            {
                // On timeout the socket is left open and only _error is set, so later Send,
                // Receive and Close calls report the error.
                _error = "Timeout on port " + _port + " after " + time + " seconds";
                Debug.LogError(_error);
                yield break;
            }
        }

        // Started on the global runner so polling does not depend on the object that ran Connect.
        Singleton<GlobalCoroutineRunner>.Instance.StartCoroutine(Poll());
    }

    public override byte[] Receive()
    {
        if(CheckIfError("RECEIVE"))
        	return null;
        	
        // The lock is needed because ReceiveCallback enqueues from a socket thread.
        lock (_thisLock)
        {
            if (_queue.Count > 0)
                return _queue.Dequeue();
        }

        // the server closed the connection: closed once the data that came before it were read, a poll later
        if (_remoteClosed)
        {
            if (_remoteCloseSeen)
                Close();
            _remoteCloseSeen = true;
        }
        return null;
    }

    public override void Send(byte[] buffer)
    {
        // The checks run in order and each failure logs, raises OnError and returns without
        // throwing.
        if(CheckIfError("SEND"))
        	return;
        
        if (_socket == null)
		{
            Debug.LogError("Socket is null");
            if (OnError != null)
				OnError();
            return;
        }
        
        if (_pendingClosing)
		{
			Debug.LogError("Socket is pending closing");
			if (OnError != null)
				OnError();
			return;
		}

		if (_shutdown)
		{
			Debug.LogError("Socket has beed shut down");
			if (OnError != null)
				OnError();
			return;
		}

		if (!_socket.Connected)
		{
			Debug.LogError("Socket is not connected");
	        if (OnError != null)
				OnError();
			return;
		}

        try
        {
            // Completion is handled in SendCallback; an immediate failure goes to OnException,
            // which records the error and drops the socket.
            _lastSend = _socket.BeginSend(buffer, 0, buffer.Length, SocketFlags.None, SendCallback, _socket);
        }
        catch (Exception exception)
        {
            OnException(exception);
        }
    }

    /// <summary>
    /// Runs on a socket thread; EndConnect throws when the connect failed, and OnException then
    /// records the error for Connect's wait loop.
    /// </summary>
    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            _socket = (Socket)ar.AsyncState;
            _socket.LingerState = new LingerOption(true, LINGER_STATE_TIMEOUT);
            _socket.EndConnect(ar);
            _isConnected = true;
        }
        catch (Exception exception)
        {
            OnException(exception);
        }
    }

    /// <summary>
    /// Each outer pass starts a receive and then yields a frame at a time until _receiveDone is
    /// set. ReceiveCallback re-arms itself while data arrives, so one pass usually lasts the whole
    /// connection and ends when the peer closes.
    /// </summary>
    private IEnumerator Poll()
    {
        while (true)
        {
	        if(_socket == null || _pendingClosing || _remoteClosed)
				break;

            // Reset before starting the receive, so a signal left from an earlier pass cannot end
            // the new wait at once.
            _receiveDone.Reset();

            try
            {
                _socket.BeginReceive(_buffer, 0, BUFFER_SIZE, SocketFlags.None, ReceiveCallback, _socket);
            }
            catch (Exception exception)
            {
				OnException(exception);
                break;
            }

            do
            {
                yield return null;

                // Close or OnException ended the stream; the outer check then leaves the loop.
                if (_socket == null || _pendingClosing)
                    break;
            }
            while (!_receiveDone.WaitOne(0));
        }
    }

    private void ReceiveCallback(IAsyncResult ar)
    {
        // Completions that arrive after Close are dropped without calling EndReceive.
        if (_socket == null || _pendingClosing)
            return;

        try
        {
            var bytesRead = _socket.EndReceive(ar);
            if (bytesRead > 0)
            {
                lock (_thisLock)
                {
                    // Copies only the bytes read, e.g. a 300-byte read becomes a 300-byte array
                    // and the rest of the 1024-byte buffer is ignored.
                    _queue.Enqueue(_buffer.ToList().Take(bytesRead).ToArray());
                }
                _socket.BeginReceive(_buffer, 0, BUFFER_SIZE, SocketFlags.None, ReceiveCallback, _socket);
            }
            else
            {
                // A zero-byte read on a TCP stream means the peer has closed its side; no further
                // receive is started.
                _remoteClosed = true;
                _receiveDone.Set();
            }
        }
        catch (Exception exception)
        {
            OnException(exception);
        }
    }

    private void SendCallback(IAsyncResult ar)
    {
        try
        {
            // EndSend is called only while the socket is still usable, so completions after Close
            // or an error are not ended.
            if (_socket != null && _socket.Connected && !_shutdown && !_pendingClosing)
            {
                _socket.EndSend(ar);

   				// Cleared only when this completion is the most recent send, so an earlier send
   				// finishing late does not clear a later pending one.
   				if (ar == _lastSend)
					_lastSend = null;				
            }            
        }
        catch (Exception exception)
        {
            OnException(exception);
        }
    }

    private void DisconnectCallback(IAsyncResult ar)
    {
        if (ar == null || _socket == null)
            return;

        try
        {
            _socket.EndDisconnect(ar);
            _socket.Close();
            _socket = null;
            _isConnected = false;
        }
        catch (Exception exception)
        {
            OnException(exception);
        }
    }

    /// <summary>
    /// Can run on any thread. The message it stores is what makes CheckIfError fail from then on; a
    /// failure while closing replaces it with the second exception, and _socket is cleared either
    /// way.
    /// </summary>
    private void OnException(Exception e)
    {
		_error = e.ToString();
		Debug.LogError("SocketDataStream.OnException: " + _error);

        if (_socket != null)
        {
            try
            {
                _socket.Close();
            }
            catch (Exception e1)
            {
                _error = e1.ToString();
				Debug.LogError("SocketDataStream.OnException: " + _error);
            }
        }
        _socket = null;
    }

	/// <summary>
	/// Returns true whenever _error is non-empty, even with no OnError subscriber, in which case
	/// nothing is logged. No method of this class clears _error, so once it is set every later
	/// Close, Send and Receive stops here.
	/// </summary>
	private bool CheckIfError(string action)
	{
		if(!string.IsNullOrEmpty(Error))
		{				
			if (OnError != null)
			{
				Debug.LogError("Error while action " + action + " | error message: " + Error);
				OnError();
			}
			
			return true;
		}

		return false;
	}
}
