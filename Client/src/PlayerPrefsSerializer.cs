/*
 * Stores an IGD2Settings object in a single PlayerPrefs string. Save serializes it to ISO-8859-1
 * XML, maps each byte to one char and puts a marker tag in front; Load strips the tag and reverses
 * the steps. Errors during serialization or parsing are logged and returned as null instead of
 * being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using UnityEngine;

/**
 * Serializes an object and then save it in one PlayerPrefs key.
*/
public class PlayerPrefsSerializer
{
  public static string SERIALIZED_TAG = "(serialized data)";

  public static void Save( string prefKey, IGD2Settings serializableObject )
  {
    string text = SerializeObject(serializableObject);
    // If SerializeObject failed and returned null, the concatenation stores only the tag; Load
    // then strips it, parsing the empty text fails, and null is returned.
    text = SERIALIZED_TAG + text;
    PlayerPrefs.SetString(prefKey, text);
  }

  public static IGD2Settings Load( string prefKey )
  {
    string text = PlayerPrefs.GetString(prefKey, string.Empty);
    // A missing key yields the empty default, and that case returns null without parsing.
    if (text == string.Empty)
    {
      return null;
    }
    // Text without the marker is parsed as it stands.
    if (text.Substring(0, SERIALIZED_TAG.Length) == SERIALIZED_TAG)
    {
      text = text.Substring(SERIALIZED_TAG.Length, text.Length - SERIALIZED_TAG.Length);
    }
    return DeserializeObject<IGD2Settings>(text);
  }

  public static void Delete( string prefKey )
  {
    PlayerPrefs.DeleteKey(prefKey);
  }

  public static string SerializeObject( object obj )
  {
    try
    {
      string text = null;
      var memoryStream = new MemoryStream();
      var xmlSerializer = new XmlSerializer(obj.GetType());
      // ByteArrayToString turns each encoded byte into one char and StringToByteArray casts it
      // back, so the byte values survive the round trip through the stored string.
      var xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.GetEncoding("ISO-8859-1"));

      xmlSerializer.Serialize(xmlTextWriter, obj);
      memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
      text = ByteArrayToString(memoryStream.ToArray());

      return text;
    } catch(Exception e)
    {
      Debug.LogError("IGD2: PlayerPrefsSerializer failed to SerializeObject throwing the exception \n" + e);
      return null;
    }
  }

  public static T DeserializeObject<T>( string xml )
  {
    try
    {
      var xmlSerializer = new XmlSerializer(typeof(T));
      var memoryStream = new MemoryStream(StringToByteArray(xml));
      var readerSettings = new XmlReaderSettings();
      // With DTDs prohibited and no resolver set, the stored text cannot pull in external entities
      // while being parsed.
      readerSettings.DtdProcessing = DtdProcessing.Prohibit;
      readerSettings.XmlResolver = null;

      using (var xmlReader = XmlReader.Create(memoryStream, readerSettings))
      {
        return (T)xmlSerializer.Deserialize(xmlReader);
      }
    }catch(Exception e)
    {
      Debug.LogError("IGD2: PlayerPrefsSerializer failed to DeserializeObject throwing the exception \n" + e);
      return default(T);
    }
  }

  public static byte[] StringToByteArray( string s )
  {
    var bytes = new byte[s.Length];
    for (int i = 0; i < s.Length; i++)
    {
      // The cast keeps only the low 8 bits of each char; a char made from byte 233 gives 233 back.
      bytes[i] = (byte)s[i];
    }
    return bytes;
  }

  public static string ByteArrayToString( byte[] b )
  {
    var s = string.Empty;
    for (int i = 0; i < b.Length; i++)
    {
      // Each byte value becomes the char with the same code, matching the cast in
      // StringToByteArray.
      s += (char)b[i];
    }
    return s;
  }
}
