/*
 * Stores cached items as files under a root data folder, each next to a sibling .timestamp file
 * that records the item's timestamp at write time. HasToUpdate compares that stored stamp with the
 * item's current one to decide whether the item must be fetched again. The write methods refresh
 * the stamp after every write.
 */
using System;
using System.IO;
using UnityEngine;
using Calsazo.Media.Data;

public class CacheManager
{
    #region Fields

    private readonly string dataPath;

    #endregion

    #region Constructor

    public CacheManager(string dataPath)
    {
        this.dataPath = dataPath;
    }

    #endregion

    #region Methods

    private bool FileExists(ICacheable item)
    {
        return File.Exists(GetAbsolutePath(item));
    }

    public byte[] ReadBytes(ICacheable item)
    {
        return File.ReadAllBytes(GetAbsolutePath(item));
    }

    public string ReadText(ICacheable item)
    {
        return File.ReadAllText(GetAbsolutePath(item));
    }

    public void WriteBytes(ICacheable item, byte[] content)
    {
        var absolutePath = GetAbsolutePath(item);
        CheckDirectory(absolutePath);
        File.WriteAllBytes(absolutePath, content);
        WriteTimestamp(item);
    }

    public void WriteText(ICacheable item, string content)
    {
        var absolutePath = GetAbsolutePath(item);
        CheckDirectory(absolutePath);
        File.WriteAllText(absolutePath, content);
        WriteTimestamp(item);
    }

    public string GetAbsolutePath(ICacheable item)
    {
        return Path.Combine(dataPath, item.RelativePath);
    }

    public DateTime GetFromUnixDateTime(ICacheable item)
    {
        // ToLocalTime treats this unspecified epoch as UTC and shifts it to local time before
        // Timestamp seconds are added.
        var dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        return dtDateTime.AddSeconds(item.Timestamp);
    }

    public bool HasToUpdate(ICacheable item)
    {
        // With no file an update is needed. Otherwise only a newer item stamp triggers one: item
        // 1500 against stored 1200 returns true, and equal stamps return false.
        return FileExists(item) ? item.Timestamp > ReadTimestamp(item) : true;
    }

    private ulong ReadTimestamp(ICacheable item)
    {
        try
        {
            var timestamp = File.ReadAllText(GetAbsolutePath(item) + ".timestamp");
            return ulong.Parse(timestamp);
        } catch
        {
            // A missing or unparsable stamp reads as 0, so any nonzero item timestamp forces an
            // update.
            return 0;
        }
    }

    private void WriteTimestamp(ICacheable item)
    {
        File.WriteAllText(GetAbsolutePath(item) + ".timestamp", item.Timestamp.ToString());
    }
    private void CheckDirectory(string absolutePath)
    {
        var dirname = Path.GetDirectoryName(absolutePath);
        if (!Directory.Exists(dirname))
        {
            Directory.CreateDirectory(dirname);
        }
    }

    public Texture2D GetTexture(FileData data)
    {
        return GetTexture(data, TextureFormat.ARGB32);
    }

    public Texture2D GetTexture(FileData data, TextureFormat format)
    {
        var content = ReadBytes(data);
        // The 8x8 size is only a starting point; LoadImage replaces it with the decoded image's
        // dimensions.
        var texture = new Texture2D(8,8,format,false);
        texture.LoadImage(content);
        return texture;
    }
    #endregion
}
