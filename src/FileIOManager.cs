/*
 * Loads a binary level-data asset from Resources and returns its bytes only when a length header
 * agrees with the real size.
 */
using System.IO;
using UnityEngine;

public class FileIOManager
{
   public FileIOManager() { }

   // Reads the file "aFileName" from Resources\LevelData path 
   // and returns the buffer
   public static byte[] LoadBinaryFile(string aFileName)
   {
        string aBuffer = null;
        TextAsset aBuildablePositionBackupFile = Resources.Load("LevelData/" + aFileName, typeof(TextAsset)) as TextAsset;
        byte[] aDataBuffer = aBuildablePositionBackupFile.bytes;

        int aDataBufferSize = aDataBuffer.Length;
        // The first two bytes hold the expected total length, low byte first: bytes 16 and 2 give
        // 2*256+16 = 528, which must equal the buffer length.
        int aDataVectorArraySize = (aDataBuffer[1] * 256) + aDataBuffer[0];

        if (aDataVectorArraySize != aDataBufferSize)
        {
            DebugLogger.DEBUG_INFO("Error File Reading error");
            return null;
        }
        
        return aDataBuffer;
   }

   public static void SaveAsBinaryFile (string aFileName, byte[] aByteDataToWrite)
   {

   }
}
