/*
 * Builds an encrypted login link for the intro screen and draws it as a QR code into a RawImage.
 * Awake captures the machine number, the current Unix time and the local IP once. CreateQRCode
 * packs these with the store code into a JSON string, encrypts it with EncryptString and puts the
 * escaped Base64 text into an HTTPS query string. OnGenerateQRCode rebuilds that link each time
 * and renders it with QRCoder at a randomly chosen QR version.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using QRCoder;

public class IntroQRManager : MonoBehaviour
{
    [SerializeField] private RawImage _rawImage;
    [SerializeField] private Texture2D Text2D;
    private Texture2D qrCodeAsBitmap;

    string httpval;
    string Machinval;
    string Timenval;
    string IPnval;

    string shaval;

    /// <summary>
    /// Seeded from the tick count, so the QR version picked in OnGenerateQRCode varies between
    /// runs.
    /// </summary>
    MersenneTwister mersenneTwister = new MersenneTwister(System.Environment.TickCount);

    void Awake()
    {
        Machinval = Convert.ToString(SingletonSc<UserInfo>.instance.Imei);
        Timenval = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        IPnval = Misc.NetworkHelper.GetMyIpAddress();
    }

    void Start() 
    {
        CreateQRCode();
    }

    public void CreateQRCode()
    {
        shaval = null;
        // Values are interpolated without escaping: store code and machine number go in unquoted,
        // time and address quoted. Timenval is the value captured in Awake, so every rebuild
        // reuses that time.
        shaval = EncryptString($"{{\"isei\":{SingletonSc<UserInfo>.instance.StoreCode},\"imei\":{Machinval},\"time\":\"{Timenval}\",\"ipad\":\"{IPnval}\"}}", "<QR_ENCRYPTION_PASSWORD>");

        // Base64 text may contain '+' and '=', which a query string would misread, so they are
        // percent-encoded here; '/' is left as it is.
        shaval = shaval.Replace("&", "%26");
        shaval = shaval.Replace("+", "%2B");
        shaval = shaval.Replace("=", "%3D");

        httpval = $"https://{SingletonSc<UserInfo>.instance.StoreHttp}/eWallet_mobile/qr_forwarding_proc.php?mhm={shaval}";
    }

    public void OnGenerateQRCode()
    {
        if (_rawImage == null)
        {
            return;
        }

        CreateQRCode();

        QRCodeGenerator qrGenerator = new QRCodeGenerator();
        QRCodeGenerator.ECCLevel eccValue = QRCodeGenerator.ECCLevel.M;

        int pixelsPerModule = 18;
        // Version 11 is 61 modules wide, so at 18 pixels per module the code area alone is 1098
        // pixels square before the quiet zone is added.
        int requestedVersion = mersenneTwister.Next(11, 14);

        QRCode qrCode = new QRCode(qrGenerator.CreateQrCode(httpval, eccValue, false, false, QRCodeGenerator.EciMode.Default, requestedVersion));

        // The previous code's texture is no longer shown, so it is released before the new one.
        if (qrCodeAsBitmap != null) { Destroy(qrCodeAsBitmap); }
        qrCodeAsBitmap = qrCode.GetGraphic(pixelsPerModule, Color.black, Color.white, true);

        _rawImage.texture = qrCodeAsBitmap;
    }

    public string EncryptString(string plainText, string password)
    {
        // SHA-256 always yields 32 bytes, which is exactly the AES-256 key length copied below.
        byte[] _passwordHash = SHA256.Create().ComputeHash(Encoding.ASCII.GetBytes(password));
        byte[] _iv = new byte[16];

        Aes _aes = Aes.Create();

        _aes.Mode = CipherMode.CBC;
        byte[] _key = new byte[32];

        Array.Copy(_passwordHash, 0, _key, 0, 32);
        _aes.Key = _key;
        _aes.IV = _iv;

        MemoryStream _memoryStream = new MemoryStream();

        ICryptoTransform _encryptor = _aes.CreateEncryptor();
        CryptoStream _cryptoStream = new CryptoStream(_memoryStream, _encryptor, CryptoStreamMode.Write);

        byte[] _plaintextBytes = Encoding.UTF8.GetBytes(plainText);
        _cryptoStream.Write(_plaintextBytes, 0, _plaintextBytes.Length);
        // Writes the padded final block, so CBC output is a multiple of 16 bytes: a 100-byte
        // payload becomes 112 bytes and then 152 Base64 characters.
        _cryptoStream.FlushFinalBlock();

        byte[] cryptoBytes = _memoryStream.ToArray();

        _memoryStream.Close();
        _cryptoStream.Close();

        return Convert.ToBase64String(cryptoBytes, 0, cryptoBytes.Length);
    }
}
