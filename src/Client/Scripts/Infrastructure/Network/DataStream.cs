/*
 * Abstract byte transport: Connect runs as a coroutine with a timeout, Send and Receive move raw
 * buffers, and the base Error is null.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class DataStream
{
    public Action OnError { get; set; }
    public Action OnClose { get; set; }

    public virtual string Error
    {
        get { return null; }
    }

    public abstract IEnumerator Connect(float timeout);
    public abstract void Close();
    public abstract void Send(byte[] buffer);
    public abstract byte[] Receive();
}
