/*
 * Writes a flat XML-style file. Open writes the header and the root start tag, each Write emits
 * one tab-indented element per line, and Close appends the root end tag and closes the stream.
 * Dispose and the finalizer both route to Close, which does nothing once the writer is null.
 */
using System.Text;
using System.IO;

namespace BELLERO
{
	class SimpleXmlWriter : SimpleXmlParser
	{
		protected StreamWriter writer;
		protected string rootTag;

		~SimpleXmlWriter()
		{
			Dispose();
		}
		public override void Dispose()
		{
			Close();
		}
		public void Open(string path, string rootTag)
		{
			writer = new StreamWriter(path, false, new UTF8Encoding(false));
			this.rootTag = rootTag;
			writer.Write(Header);
			writer.Write(MakeStartTag(rootTag, RootTagParam));
			writer.Write(NR);
		}
		public void Write(string tag, string value)
		{
			writer.Write("\t");
			writer.Write(MakeStartTag(tag));
			writer.Write(value);
			writer.Write(MakeEndTag(tag));
			writer.Write(NR);
		}
		public void Write(string tag, bool value)
		{
			Write(tag, value ? "1" : "0");
		}
		public void Close()
		{
			if (writer == null) return;
			writer.Write(MakeEndTag(rootTag));
			writer.Write(NR);
			writer.Close();
			writer = null;
		}
	}
}
