/*
 * Reads and writes XML as plain text. SimpleXmlParser holds the header, namespace text and tag
 * builders. SimpleXmlReader loads a file as UTF-8 and returns the text between a bare start tag
 * and the next matching end tag, found anywhere in the file.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace BELLERO
{
abstract class SimpleXmlParser : IDisposable
{
	public string NR = "\r\n";
	public string Header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
	public string RootTagParam = "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"";

	public abstract void Dispose();

	public static string MakeStartTag(string tag, string param)
	{
		return "<" + tag + " " + param + ">";
	}

	public static string MakeStartTag(string tag)
	{
		return "<" + tag + ">";
	}

	public static string MakeEndTag(string tag)
	{
		return "</" + tag + ">";
	}
}

class SimpleXmlReader : SimpleXmlParser
{
	protected string content;

	~SimpleXmlReader()
	{
		Dispose();
	}

	public override void Dispose()
	{
		Close();
	}

	/// <summary>
	/// Must run before Read, which searches content.
	/// </summary>
	public void Open(string path, string rootTag)
	{
		byte[] buffer = File.ReadAllBytes(path);
		content = Encoding.UTF8.GetString(buffer);
	}

	/// <summary>
	/// Finds only an exact "&lt;tag&gt;" with no attributes; "&lt;Name&gt;abc&lt;/Name&gt;" yields
	/// "abc". A missing start or end tag throws.
	/// </summary>
	public void Read(string tag, ref string value)
	{
		string begin = MakeStartTag(tag);
		string end = MakeEndTag(tag);

		int beginPos = content.IndexOf(begin);
		if (beginPos < 0)
		{
			throw new Exception(string.Format(Properties.Resources.StrngErrXmlTagNotFound, begin));
		}
		beginPos += begin.Length;

		int endPos = content.IndexOf(end, beginPos);
		if (endPos < 0)
		{
			throw new Exception(string.Format(Properties.Resources.StrngErrXmlTagNotFound, end));
		}

		value = content.Substring(beginPos, endPos - beginPos);
	}

	/// <summary>
	/// True when any character other than '0' appears: "" and "0" give false, while "1", "true" and
	/// even "false" give true.
	/// </summary>
	public void Read(string tag, ref bool value)
	{
		string v = "";
		Read(tag, ref v);
		value = Regex.IsMatch(v, @"[^0]");
	}

	public void Close()
	{
	}
}
}
