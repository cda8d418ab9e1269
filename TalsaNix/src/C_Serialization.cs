/*
 * Turns objects into XML text with XmlSerializer and back, reading through a StringReader; the
 * one-argument Deserialize and DeserialiseDataSet both read the text as a DataSet.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;

public class C_Serialization
{
    #region XML serializaion methods

    public static string Serialize(object obj)
    {
        // The serializer comes from the runtime type, so a derived instance is written with its
        // own members; a null obj fails here.
        XmlSerializer serializer = new XmlSerializer(obj.GetType());
        StringWriter m_stringwriter = new StringWriter();

        serializer.Serialize(m_stringwriter, obj);

        string str = m_stringwriter.ToString();
        m_stringwriter.Close();

        return str;
    }

    public static object Deserialize(string data)
    {
        return Deserialize(data, typeof(DataSet));
    }

    public static object Deserialize(string data, Type objectType)
    {
        object obj = null;

        // Null text returns null without building a serializer.
        if (data != null)
        {
            StringReader m_stringreader = new StringReader(data);
            XmlSerializer serializer = new XmlSerializer(objectType);

            obj = serializer.Deserialize(m_stringreader);

            m_stringreader.Close();
        }

        return obj;
    }

    public static DataSet DeserialiseDataSet(string data)
    {
        return Deserialize(data) as DataSet;
    }

    [Serializable]
    public class SerializableKeyValuePair<TKey, TValue>
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the pair when
        /// reading.
        /// </summary>
        public SerializableKeyValuePair()
        { }

        public SerializableKeyValuePair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }

    #endregion XML serializaion methods
}
