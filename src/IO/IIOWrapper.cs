using System;

namespace BririBex.IO
{
/// <summary>
/// Reads files for the bundle loaders. The game provides it.
/// </summary>
public interface IIOWrapper
{
    /// <summary>
    /// Reads the whole file at <paramref name="path"/>.
    /// </summary>
    /// <param name="path">The path of the file to read</param>
    /// <param name="bytes">The bytes read</param>
    /// <param name="numBytes">The number of bytes read</param>
    void ReadFromFile (string path, out byte[] bytes, out long numBytes);

    /// <summary>
    /// Reads the whole file at <paramref name="path"/>, and calls <paramref name="onComplete"/> with the bytes read,
    /// their number, and the exception if the read failed.
    /// </summary>
    /// <param name="path">The path of the file to read</param>
    /// <param name="buffer">A buffer to read into, or null to have one created</param>
    /// <param name="onComplete">Called when the read has finished or failed</param>
    void ReadFromFileAsync (string path, byte[] buffer, Action<byte[], long, Exception> onComplete);
}
}
