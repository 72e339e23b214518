// Stand-in for the scheduler's general interfaces: the persistence interface through which
// method files are written and read (with one XML implementation a host uses), and the
// completion callback a device control reports to.
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace CaliperLifeSciences.Shared.GeneralInterfaces
{
    public interface IGPersistObject
    {
        void BeginObjectSave(string tag);
        void EndObjectSave(string tag);
        void SaveIntegerField(string tag, int value);
        void SaveStringField(string tag, string value);
        void BeginObjectLoad(string tag, ref bool found);
        void EndObjectLoad(string tag);
        int LoadIntegerField(string tag);
        string LoadStringField(string tag);
    }

    /// <summary>The parent of a device control: told once when each call completes.</summary>
    public interface ISciCallback
    {
        void InstructionCompleted(int status, int errorCode, string description);
    }

    /// <summary>
    /// Writes objects as nested XML elements and reads them back. A Begin opens a child element of
    /// the current one; a field is a child element holding its value. A Begin whose tag is missing
    /// opens nothing, and the End that may follow it closes nothing.
    /// </summary>
    public class XmlPersistObject : IGPersistObject
    {
        private readonly XmlDocument m_Document = new XmlDocument();
        private readonly Stack<XmlElement> m_Open = new Stack<XmlElement>();

        public XmlPersistObject()
        {
            m_Open.Push((XmlElement)m_Document.AppendChild(m_Document.CreateElement("MethodFile")));
        }

        public static XmlPersistObject FromFile(string path)
        {
            XmlPersistObject persist = new XmlPersistObject();
            persist.m_Document.Load(path);
            persist.m_Open.Clear();
            persist.m_Open.Push(persist.m_Document.DocumentElement);
            return persist;
        }

        public void SaveToFile(string path)
        {
            m_Document.Save(path);
        }

        private XmlElement Child(string tag)
        {
            foreach (XmlNode node in m_Open.Peek().ChildNodes)
                if (node is XmlElement && node.Name == tag)
                    return (XmlElement)node;
            return null;
        }

        public void BeginObjectSave(string tag)
        {
            m_Open.Push((XmlElement)m_Open.Peek().AppendChild(m_Document.CreateElement(tag)));
        }

        public void EndObjectSave(string tag)
        {
            m_Open.Pop();
        }

        public void SaveIntegerField(string tag, int value)
        {
            SaveStringField(tag, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SaveStringField(string tag, string value)
        {
            m_Open.Peek().AppendChild(m_Document.CreateElement(tag)).InnerText = value ?? string.Empty;
        }

        public void BeginObjectLoad(string tag, ref bool found)
        {
            XmlElement element = Child(tag);
            found = element != null;
            if (found)
                m_Open.Push(element);
        }

        public void EndObjectLoad(string tag)
        {
            if (m_Open.Count > 1 && m_Open.Peek().Name == tag)
                m_Open.Pop();
        }

        public int LoadIntegerField(string tag)
        {
            int value;
            return int.TryParse(LoadStringField(tag), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public string LoadStringField(string tag)
        {
            XmlElement element = Child(tag);
            return element == null ? string.Empty : element.InnerText;
        }
    }
}
