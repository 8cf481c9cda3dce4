using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A delegate that takes data and encryption preference and returns a byte array of potentially
    /// transformed data.  This is useful for project that want to do application level encryption
    /// of their cloud data.
    /// </summary>
    /// <param name="encrypt">if <c>true</c>, encrypt the data.</param>
    /// <param name="data">The game data to transform.</param>
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
