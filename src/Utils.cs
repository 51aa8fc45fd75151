using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XML (de)serialisation of the game's data and saves, and the game's log.
/// </summary>
public static class Utils
{
	/// <summary>
	/// The log file, kept in persistentDataPath for the LogScene: each entry in its colour tag, then a line break.
	/// </summary>
	static string LogPath { get { return Path.Combine(Application.persistentDataPath, "Log.txt"); } }

	/// <summary>
	/// Reads a T from XML. A bare name such as "Values" reads StreamingAssets/Values.xml; a path
	/// (rooted, with a '/' or ending in .xml) reads that file.
	/// </summary>
	public static T Deserialize<T>(string fileOrPath)
	{
		string path = Path.IsPathRooted(fileOrPath) || fileOrPath.Contains("/") || fileOrPath.EndsWith(".xml")
			? fileOrPath
			: Application.streamingAssetsPath + "/" + fileOrPath + ".xml";
		using (StreamReader reader = new StreamReader(path))
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}

	/// <summary>
	/// Writes obj as XML to the file at path.
	/// </summary>
	public static void Serialize<T>(T obj, string path)
	{
		using (StreamWriter writer = new StreamWriter(path))
		{
			new XmlSerializer(typeof(T)).Serialize(writer, obj);
		}
	}

	/// <summary>
	/// obj as an XML string, as stored in PlayerPrefs.
	/// </summary>
	public static string SerializeToString<T>(T obj)
	{
		using (StringWriter writer = new StringWriter())
		{
			new XmlSerializer(typeof(T)).Serialize(writer, obj);
			return writer.ToString();
		}
	}

	/// <summary>
	/// Reads a T from an XML string. Text that is not such XML throws InvalidOperationException.
	/// </summary>
	public static T DeserializeFromString<T>(string xml)
	{
		using (StringReader reader = new StringReader(xml))
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}

	/// <summary>
	/// Logs the message in its colour (a rich-text color tag, as Unity's console shows it) and
	/// appends it to the log file.
	/// </summary>
	public static void WriteLog(string message, Color color)
	{
		string line = "<color=#" + Hex(color.r) + Hex(color.g) + Hex(color.b) + ">" + message + "</color>";
		Debug.Log(line);
		File.AppendAllText(LogPath, line + "\n");
	}

	/// <summary>
	/// Empties the log file.
	/// </summary>
	public static void ClearLog()
	{
		File.WriteAllText(LogPath, string.Empty);
	}

	/// <summary>
	/// One colour channel as two hex digits.
	/// </summary>
	static string Hex(float channel)
	{
		return ((int)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f)).ToString("X2");
	}
}
