// Stand-in for the EncryptedPlayerPrefs helper: values kept in UnityEngine.PlayerPrefs under hashed
// names, XOR-masked with a pad drawn from one of `keys` and followed by an MD5 check, so a tampered
// value reads as empty.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
    public static string[] keys;

    public static string Md5(string text)
    {
        return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    public static void SetString(string key, string value)
    {
        string name = Name(key);
        string key2 = keys[Convert.ToInt32(name.Substring(0, 2), 16) % keys.Length];
        byte[] data = Mask(Encoding.UTF8.GetBytes(value), key2 + name);
        PlayerPrefs.SetString(name, Convert.ToBase64String(data) + ":" + Md5(key + value + key2));
    }

    // A missing, malformed or tampered entry reads as "".
    public static string GetString(string key)
    {
        string name = Name(key);
        if (!PlayerPrefs.HasKey(name)) return "";
        string key2 = keys[Convert.ToInt32(name.Substring(0, 2), 16) % keys.Length];
        string stored = PlayerPrefs.GetString(name);
        int cut = stored.LastIndexOf(':');
        if (cut < 0) return "";
        string value;
        try { value = Encoding.UTF8.GetString(Mask(Convert.FromBase64String(stored.Substring(0, cut)), key2 + name)); }
        catch (FormatException) { return ""; }
        return Md5(key + value + key2) == stored.Substring(cut + 1) ? value : "";
    }

    public static int GetInt(string key)
    {
        return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
    }

    public static void SetInt(string key, int value)
    {
        SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    static string Name(string key) { return Md5(keys[0] + key); }

    static byte[] Mask(byte[] data, string seed)
    {
        byte[] pad = MD5.HashData(Encoding.UTF8.GetBytes(seed));
        for (int i = 0; i < data.Length; i++) data[i] ^= pad[i % pad.Length];
        return data;
    }
}
