/*
 * Creates an RSA key pair, stores the public key in PlayerPrefs as an XML string and hands the
 * private key back to the caller, and encrypts or decrypts text with such keys, passing the
 * ciphertext around as Base64 text.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System;
using System.IO;

public static class EncryptionExtensions
{
    public static string MakeRSAEncyption()
    {
        RSACryptoServiceProvider CSP = new RSACryptoServiceProvider();

        var key = RSA.Create().ExportParameters(true);
        CSP.ImportParameters(key);

        string priKey = CSP.ToXmlString(true);
        // Importing only the modulus and exponent leaves a public-only key, so this second export
        // has no private parts.
        CSP.ImportParameters(new RSAParameters() { Modulus = key.Modulus, Exponent = key.Exponent });
        string pubKey = CSP.ToXmlString(false);

        // Only the public key is saved, under the key 0; the private key never stays on the machine.
        PlayerPrefs.SetString("0", pubKey);

        PlayerPrefs.Save();
        return priKey;
    }
    
    //암호화
    public static string RSAEncyption(string getValue, string pubKey)
    {
        RSACryptoServiceProvider CSP = new RSACryptoServiceProvider();
        CSP.FromXmlString(pubKey);

        UTF8Encoding byteConverter = new UTF8Encoding();
        byte[] dataToEncrypt = byteConverter.GetBytes(getValue);

        // Passing false selects PKCS#1 v1.5 padding, so the UTF-8 bytes must be at least 11 bytes
        // shorter than the key size.
        return Convert.ToBase64String(CSP.Encrypt(dataToEncrypt, false));
    }

    //복호화
    public static string RSADecryption(string getValue, string priKey)
    {
        RSACryptoServiceProvider CSP = new RSACryptoServiceProvider();
        CSP.FromXmlString(priKey);

        // Base64 that cannot be parsed throws here, before the try block.
        byte[] dataTodecrypt = Convert.FromBase64String(getValue);

        try
        {
            byte[] bResult = CSP.Decrypt(dataTodecrypt, false);
            return Encoding.UTF8.GetString(bResult, 0, bResult.Length);
        }
        catch (Exception e)
        {
            Debug.Log("복호화 에러 : " + e);
            // Any decryption failure is logged and returns the text 0 instead of throwing.
            return "0";
        }
    }
}
