/*
 * Static helpers for reading a named field as text from a DataRow, DataRowView or DbDataReader,
 * selecting a ComboBox item by value, converting an object to a Guid, cutting text out between two
 * markers, and replacing substrings. Field readers return null when the value is DBNull, and
 * Replace is a wrapper over ReplaceStr.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Web;
using System.Data.Common;

public static class Global_FunLib
{

  public static string GetFieldValueString(DataRow row, string fieldName)
  {
    string sReturn = null;

    // An unknown column name returns null instead of throwing.
    if (row.Table.Columns.Contains(fieldName))
    {
      // Reading current values of a deleted row throws, so the original version is read instead.
      if(row.RowState == DataRowState.Deleted)
      {
        if (row[fieldName, DataRowVersion.Original] != DBNull.Value)
          sReturn = row[fieldName, DataRowVersion.Original].ToString();
      }
      else
      {
        if (row[fieldName] != DBNull.Value)
          sReturn = row[fieldName].ToString();
      }
    }

    return sReturn;
  }
  public static string GetFieldValueString(DataRowView row, string fieldName)
  {
    string sReturn = null;

    if (row.Row.Table.Columns.Contains(fieldName))
    {
      if (row[fieldName] != DBNull.Value)
        sReturn = row[fieldName].ToString();
    }

    return sReturn;
  }
  public static string GetFieldValueString(DbDataReader row, string fieldName)
  {
    string sReturn = null;

    // Any exception, such as one for an unknown field name, is swallowed and leaves the result
    // null.
    try
    {
      if (row[fieldName]!= DBNull.Value)
        sReturn = row[fieldName].ToString();
    }
    catch (Exception)
    {
      
    }

    return sReturn;
  }

  public static void FindByValue(ComboBox comboBox, object value)
  {
    // Cleared first so that a value with no matching item leaves nothing selected.
    comboBox.SelectedIndex = -1;
    int indexItem = 0;
    foreach (object item in comboBox.Items)
    {
      // KeyValuePair and DictionaryEntry items are matched on their Value, and any other item is
      // matched on itself; the first match wins.
      if (item.GetType() == typeof(System.Collections.Generic.KeyValuePair<string, string>))
      {
        if (((System.Collections.Generic.KeyValuePair<string, string>)item).Value.Equals(value))
        {
          comboBox.SelectedIndex = indexItem;
          break;
        }
      }
      else if(item.GetType() == typeof(System.Collections.DictionaryEntry))
      {
        if (((System.Collections.DictionaryEntry)item).Value.Equals(value))
        {
          comboBox.SelectedIndex = indexItem;
          break;
        }
      }
      else if (item.Equals(value))
      {
        comboBox.SelectedIndex = indexItem;
        break;
      }
      indexItem++;
    }
  }
  public static Guid GuidFromObject(object o)
  {
    // Null input, or text the Guid constructor rejects, yields Guid.Empty.
    Guid idGuid = Guid.Empty;
    if (o != null)
      try
      {
        idGuid = new Guid(o.ToString());
      }
      catch (Exception)
      {
        
      }
    
    return idGuid;

  }
  /// <summary>
  /// Matching ignores case. For "a=[x]" with markers "[" and "]", the start is 2, the end search
  /// begins at 3 and finds 4, so Substring(3, 1) gives "x". A missing end marker takes the rest of
  /// the text, and a missing start marker or any exception returns defaultValue.
  /// </summary>
  public static string GetValueFromString(string sourceString, string startString, string endString, string defaultValue = null)
  {
    string sReturn = defaultValue;
    try
    {
      if (sourceString!=null)
      {
        int indexStart = sourceString.IndexOf(startString, StringComparison.CurrentCultureIgnoreCase);
        if (indexStart >= 0) 
        {
          int indexEnd = sourceString.IndexOf(endString, indexStart+startString.Length, StringComparison.CurrentCultureIgnoreCase);
          if (indexEnd < 0)
            indexEnd = sourceString.Length;

          if (indexEnd > indexStart)
            sReturn = sourceString.Substring(indexStart+startString.Length, indexEnd - indexStart - startString.Length);
        }
      }
    }
    catch (Exception)
    {
    }


    return sReturn;
  }
  public static string ReplaceStr(string text, string name, string value, StringComparison stringComparison = StringComparison.CurrentCulture) 
  {
    if (string.IsNullOrEmpty(text))
    {
      return text;
    }

    // Each search resumes after the inserted value, so a value that contains name is not replaced
    // again. For example, "aXb" with "X" replaced by "XX" gives "aXXb", and the next search starts
    // at 3.
    for (int index = text.IndexOf(name, stringComparison); index >= 0; index = text.IndexOf(name, index + value.Length, stringComparison))
    {
      text = text.Remove(index, name.Length);
      text = text.Insert(index, value);
      // With an empty name, every position would match, so the loop stops after one pass.
      if (name.Length == 0)
        break;
    }

    return text;
  }
  /// <summary>
  /// Chooses an ignore-case or case-sensitive current-culture comparison for ReplaceStr.
  /// </summary>
  public static string Replace(string Text, string Find, string Replacement, bool CaseInsensitive = false)
  {
    if (CaseInsensitive)
      return ReplaceStr(Text, Find, Replacement, StringComparison.CurrentCultureIgnoreCase);
    else
      return ReplaceStr(Text, Find, Replacement, StringComparison.CurrentCulture);
  }
}
