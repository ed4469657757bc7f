/*
 * Holds a board command as text plus its UTF-8 bytes, computed once when constructed. ToHex shows
 * those bytes as dash-separated pairs, so "AB" gives "41-42".
 */
using System;
using UnityEngine;

public struct SerialCommand {
    private byte[] _bytePacket;
    private string _stringPacket;

    public byte[] BytePacket {
        get { return _bytePacket; }
    }

    public string StringPacket {
        get { return _stringPacket; }
    }

    public SerialCommand(string command) {
        _stringPacket = command;
        _bytePacket = Misc.StringToByte( _stringPacket );
    }

    public string ToHex() {
        return BitConverter.ToString( _bytePacket );
    }

    public override string ToString() {
        return _stringPacket;
    }
}
