/*
 * Base for settings classes that persist themselves as XML at a path built from AppInfo.DataPath
 * and AppInfo.ConfigName, which subclasses may override through _Folder and _Filename.
 * SaveSettings serializes the concrete type to that path. LoadSettings reads it back and hands the
 * new object to SetValues, which each subclass implements to copy values into the existing
 * instance.
 */
using System.Diagnostics.Contracts;
using System.IO;
using System.Xml.Serialization;

namespace BELLERO
{
    public abstract class BaseSettings
    {
        public abstract void SetValues(BaseSettings x);

        public virtual string _Filename
        {
            get
            {
                return AppInfo.ConfigName;
            }
        }

        public virtual string _Folder
        {
            get
            {
                return AppInfo.DataPath;
            }
        }

        public string _Path
        {
            get
            {
                return PathUtil.Append(_Folder, _Filename);
            }
        }

        public static void SaveSettings<T>(T setting) where T : BaseSettings
        {
            StreamWriter sw = null;
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(T));
                // Because append is false, an existing file is replaced entirely. The finally
                // block closes the writer even when serialization throws, and the exception still
                // reaches the caller.
                sw = new StreamWriter(setting._Path, /*append*/ false);
                ser.Serialize(sw, setting);
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
        }

        public static bool LoadSettings<T>(T setting) where T : BaseSettings
        {
            XmlSerializer ser = null;
            FileStream stream = null;
            bool loaded = false;
            try
            {
                ser = new XmlSerializer(typeof(T));
                FileInfo fi = new FileInfo(setting._Path);
                // A missing file is not an error: the method returns false and the instance keeps
                // its current values. A malformed file makes Deserialize throw out of the method.
                if (fi.Exists)
                {
                    stream = fi.OpenRead();
                    T val = (T)ser.Deserialize(stream);
                    setting.SetValues(val);
                    loaded = true;
                }
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return loaded;
        }
    }
}
