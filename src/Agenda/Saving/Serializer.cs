using System.IO;
using System.Xml.Serialization;

namespace Assets.Solvito.Scripts.Agenda.Saving
{
    /// <summary>
    /// Turns objects into XML text and back with XmlSerializer, so the type needs public fields
    /// and a public parameterless constructor.
    /// </summary>
    public static class Serializer
    {
        public static string SerializeObjectXML<T>(T value)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T DeserializeObjectXML<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
