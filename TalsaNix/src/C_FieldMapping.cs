/*
 * Renames UI captions from a stored mapping of field names to display names. LoadFieldsMapping
 * reads an XML string from the program settings and turns it into a C_FieldsAttributes. That
 * object keeps a list, which is the serialized form, and a case-insensitive dictionary used for
 * lookups. The two Apply overloads use the dictionary to set grid column headers or label texts. A
 * field with no mapping or an empty new name keeps its caption, and an error on one column or
 * control is swallowed so the rest are still processed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TalsaNix
{
  public class C_FieldMapping
  {
    /// <summary>
    /// Matches each column by its DataPropertyName, so columns bound to the same data field get the
    /// same header. A null mapping object throws inside the per-column try, which leaves every
    /// header unchanged.
    /// </summary>
    public static void Apply(C_FieldsAttributes fieldAttribudes, DataGridView dataGridView)
    {
      try
      {
        if (dataGridView != null)
        {
          foreach (DataGridViewColumn c in dataGridView.Columns)
          {
            try
            {
              string fn = c.DataPropertyName;
              string fn_map = null;
              if (fieldAttribudes.FieldAttr.ContainsKey(fn))
              {
                fn_map = fieldAttribudes.FieldAttr[fn].NewFieldName;
              }

              if (!string.IsNullOrEmpty(fn_map))
              {
                c.HeaderText = fn_map;
              }
            }
            catch
            {
              ;
            }
          }
        }
      }
      catch (Exception x)
      {
        C_Exception.ShowException(x, true);
      }
    }

    public static void Apply(C_FieldsAttributes fieldAttribudes, Control control)
    {
      try
      {
        if (control != null)
        {
          foreach (Control c in control.Controls)
          {
            try
            {
              if (c is Label)
              {
                string fn = null;
                // Only direct children are visited, not controls inside nested containers. The
                // prefix is matched case-insensitively, and dropping the first five characters
                // turns a label named "labelStreet" into the key "Subs_Street".
                if (c.Name.StartsWith("label", StringComparison.CurrentCultureIgnoreCase))
                {
                  fn = "Subs_" + c.Name.Substring(5);
                  string fn_map = null;
                  if (fieldAttribudes.FieldAttr.ContainsKey(fn))
                  {
                    fn_map = fieldAttribudes.FieldAttr[fn].NewFieldName;
                  }

                  if (!string.IsNullOrEmpty(fn_map))
                  {
                    ((Label)c).Text = fn_map;
                  }
                }
              }
            }
            catch
            {
              ;
            }
          }
        }
      }
      catch (Exception x)
      {
        C_Exception.ShowException(x, true);
      }
    }

    public static C_FieldsAttributes LoadFieldsMapping(string settingName = "Table_Address_Fields")
    {
      C_FieldsAttributes fieldAttribudes = null;
      try
      {
        // The empty instance is created before the setting is read, so if reading throws, the
        // error is shown and this empty mapping is still returned.
        fieldAttribudes = new C_FieldsAttributes();
        string s = Program.Options.Settings.GetValue(settingName);
        try
        {
          // A missing or malformed XML string is ignored here, and the null check below falls back
          // to an empty mapping, so callers normally get a non-null result.
          fieldAttribudes = fieldAttribudes.LoadFromXml(s);
        }
        catch
        {
        }

        if (fieldAttribudes==null)
        {
          fieldAttribudes = new C_FieldsAttributes();
        }
      }
      catch (Exception x)
      {
        C_Exception.ShowException(x, true);
      }
      return fieldAttribudes;
    }

    [Serializable]
    public class C_FieldAttributes
    {
      private string _fieldName;
      private string _newFieldName;

      public C_FieldAttributes()
      {
               
      }

      public C_FieldAttributes(string fieldName, string newFieldName)
      {
        _fieldName = fieldName;
        _newFieldName = newFieldName;
      }

      [XmlAttribute()]
      public string NewFieldName
      {
        get { return _newFieldName; }
        set { _newFieldName = value; }
      }

      [XmlAttribute()]
      public string FieldName
      {
        get { return _fieldName; }
        set { _fieldName = value; }
      }
    }

    [Serializable]
    public class C_FieldsAttributes
    {
      private List<C_FieldAttributes> _dataItem = new List<C_FieldAttributes>();
      /// <summary>
      /// Keyed by FieldName and compared case-insensitively in the current culture. It is not
      /// serialized, so it must be rebuilt from DataItem after loading.
      /// </summary>
      private Dictionary<string, C_FieldAttributes> _fieldAttr = new Dictionary<string, C_FieldAttributes>(StringComparer.CurrentCultureIgnoreCase);

      public C_FieldsAttributes()
      {
        _fieldAttr.Clear();
        foreach (C_FieldAttributes a in _dataItem)
        {
          _fieldAttr.Add(a.FieldName, a);
        }
      }

      [XmlElement()]
      public List<C_FieldAttributes> DataItem
      {
        get { return _dataItem; }
        set { _dataItem = value; }
      }

      [XmlIgnore()]
      public Dictionary<string, C_FieldAttributes> FieldAttr
      {
        get { return _fieldAttr; }
        set { _fieldAttr = value; }
      }

      /// <summary>
      /// Copies the dictionary back into DataItem before serializing, so the entries in FieldAttr
      /// are what gets saved.
      /// </summary>
      public string SaveToXml()
      {
        DataItem.Clear();
        foreach (KeyValuePair<string, C_FieldAttributes> kv in FieldAttr)
        {
          DataItem.Add(kv.Value);
        }
        return C_Serialization.Serialize(this);
      }

      /// <summary>
      /// Returns a new instance rather than filling this one. Two items whose FieldName differs
      /// only by case make Add throw.
      /// </summary>
      public C_FieldsAttributes LoadFromXml(string xmlString)
      {
        C_FieldsAttributes c = (C_FieldsAttributes)C_Serialization.Deserialize(xmlString, typeof(C_FieldsAttributes));
        if (c != null)
        {
          c.FieldAttr.Clear();
          foreach (C_FieldAttributes a in c.DataItem)
          {
            c.FieldAttr.Add(a.FieldName, a);
          }
          return c;
        }
        else
        {
          return null;
        }
      }
    }
  }
}
