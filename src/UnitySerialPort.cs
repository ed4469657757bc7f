/*
 * Reads bytes from an open serial port and splits them into messages at a closing-bracket end
 * marker, at most once every half second. Each finished message is copied into a shared queue, and
 * Update then takes messages off that queue and hands each to SerialDataEvent. It also lists the
 * port names, reading them once and caching them, opens and closes the port chosen by SetComPort,
 * writes commands to it, and closes it when the object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using UnityEngine;

public class UnitySerialPort : SingletonMono<UnitySerialPort>
{
	public delegate void SerialDataEventHandler(List<byte> data);
	public static event SerialDataEventHandler SerialDataEvent;

	public List<string> ComPorts = new List<string>();
	private string comPort;

	private byte[] sendBuffer = new byte[1024];
	private byte[] receiveBuffer = new byte[1024];
	private List<string> serialPortList;
	private SerialPort serialPort;
	
	public Queue<List<byte>> dataqueue = new Queue<List<byte>>();
	private List<byte> recvDataTemp = new List<byte>();
	/// <summary>
	/// A byte equal to this marker ends a message and is not stored in it.
	/// </summary>
	private byte ETX_byte = (byte)')';

	private const float updateIntervalTime = 0.5f;
	private float updateTime;

    public bool IsConnect
    {
        get
        {
            if (serialPort == null)
                return false;

            return serialPort.IsOpen;
        }
    }

    public List<string> GetSerialPortList()
	{
		// The names are read only on the first call, so later calls return that same list.
		if (serialPortList == null)
			serialPortList = SerialPort.GetPortNames().ToList();
		return serialPortList;
	}

	private void OnDestroy()
	{
		if (serialPort != null)
			serialPort.Close();
	}

	/// <summary>
	/// Fills ComPorts in place, so a list reference taken before the call sees the names.
	/// </summary>
	public void PopulateComPorts()
	{
		ComPorts.Clear();
		ComPorts.AddRange(GetSerialPortList());
	}

	public string SetComPort { set { comPort = value; } }

	public void OpenSerialPort()
	{
		try
		{
			serialPort = new SerialPort(comPort);
			serialPort.Open();
		}
		catch (Exception e)
		{
			Debug.Log(e);
		}
	}

	public void CloseSerialPort()
	{
		if (IsConnect)
			serialPort.Close();
	}

	public void OnSendSerialData(string InData)
	{
		SerialCommand command = new SerialCommand(InData);
		if (IsConnect)
			serialPort.Write(command.BytePacket, 0, command.BytePacket.Length);
	}

	public void onConnect(string InComport)
	{
	}

	private void setDummyData(byte[] data)
	{
	}

	void Update()
	{
        try
		{
			if (serialPort == null || !serialPort.IsOpen)
				return;

			// This counts down by frame time, so reads happen at most every 0.5 s. At 60 fps that
			// is roughly one frame in thirty.
			if (updateTime > 0)
			{
				updateTime -= Time.deltaTime;
				return;
			}

			updateTime = updateIntervalTime;

			// The count is taken once, so bytes that arrive during the loop wait for the next
			// poll.
			int bufferIndex = serialPort.BytesToRead;

			if (bufferIndex >= 1)
			{
				for (int i = 0; i < bufferIndex; i++)
				{
					int value = serialPort.ReadByte();

					if (value == ETX_byte)
					{
						// A copy is queued because recvDataTemp is cleared and reused. Bytes after
						// the last marker stay in it and join the next message.
						dataqueue.Enqueue(new List<byte>(recvDataTemp));
						recvDataTemp.Clear();
					}
					else
					{
						recvDataTemp.Add((byte)value);
					}
				}

				if (dataqueue.Count > 0)
				{
					SerialDataEvent?.Invoke(dataqueue.Dequeue());
				}
			}

			if (dataqueue.Count > 0)
			{
				SerialDataEvent?.Invoke(dataqueue.Dequeue());
			}
		}
		catch (Exception e)
		{
			Debug.Log(e);
		}
	}
}
