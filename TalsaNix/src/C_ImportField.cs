/*
 * Describes how import source columns are paired with target columns. C_FieldPairs creates one
 * C_FieldPair per target column and gives each pair every source column as a candidate. A pair's
 * BindingSourceFields then exposes those candidates as title-to-name entries for a bound control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
namespace TalsaNix
{
  [Serializable]
  public class C_FieldPairs
  {
    #region body
    /// <summary>
    /// Source names are collected first so each pair gets its own C_ImportField objects. A null
    /// source table gives pairs with empty candidate lists, and a target column that throws is
    /// skipped.
    /// </summary>
    public C_FieldPairs(List<DataColumn> targetColumns, DataTable sourceTable)
    {
      List<string> fn = new List<string>();
      if (sourceTable != null)
      {
        foreach (DataColumn c in sourceTable.Columns)
        {
          fn.Add(c.ColumnName);
        }
      }

      if (targetColumns != null)
      {
        foreach (DataColumn tc in targetColumns)
        {
          try
          {
            C_FieldPair fp = new C_FieldPair(tc.ColumnName, tc.Caption);
            foreach (string sn in fn)
            {
              fp.SourceFields.Add(new C_ImportField(sn, null, null));
            }
            _fieldPairs.Add(fp);
          }
          catch
          {
            ;
          }
        }
      }

    }
    #endregion
    #region Attributes & Properties

    private List<C_FieldPair> _fieldPairs = new List<C_FieldPair>();

    public List<C_FieldPair> FieldPairs
    {
      get => _fieldPairs;
      set => _fieldPairs = value;
    }

    public string FieldsList
    {
      set
      {
      }
    }

    #endregion
  }

  [Serializable]
  public class C_ImportField
  {
    #region body
    
    public C_ImportField(string fieldName, string fieldTitle = null, string format = null)
    {
      _fieldName = fieldName;
      _fieldTitle = fieldTitle;
      _format = format;
    }

    #endregion
    #region Attributes & Properties
    
    private string _fieldName;
    private string _fieldTitle;
    private string _format;

    public string Format
    {
      get => _format;
      set => _format = value;
    }

    /// <summary>
    /// Falls back to FieldName when no title is set, so an empty-string title also shows the name.
    /// </summary>
    public string FieldTitle
    {
      get
      {
        if (!string.IsNullOrEmpty(_fieldTitle))
        {
          return _fieldTitle;
        }
        else
        {
          return FieldName;
        }        
      }
      set => _fieldTitle = value;
    }

    public string FieldName
    {
      get => _fieldName;
      set => _fieldName = value;
    }

    #endregion
  }

  [Serializable]
  public class C_FieldPair
  {
    #region body
    public C_FieldPair(string targetFieldName, string targetFieldTitle = null)
    {
      _targetField = new C_ImportField(targetFieldName, targetFieldTitle);
    }

    /// <summary>
    /// The target Format becomes a row of placeholders: sources A and B give "{A}{B}", because
    /// appending to the initial null Format yields just the placeholder. sourceFields must not be
    /// null.
    /// </summary>
    public C_FieldPair(string targetFieldName, List<C_ImportField> sourceFields, string targetFieldTitle = null)
    {
      _targetField = new C_ImportField(targetFieldName, targetFieldTitle);
      foreach (C_ImportField f in sourceFields)
      {
        try
        {
          _sourceFields.Add(f);
          _targetField.Format = _targetField.Format + "{" + string.Format("{0}", f.FieldName) + "}";
        }
        catch
        {
          ;
        }
      }
    }

    #endregion
    #region Attributes & Properties
    private C_ImportField _targetField;
    private List<C_ImportField> _sourceFields = new List<C_ImportField>();

    public C_ImportField TargetField
    {
      get => _targetField;
      set => _targetField = value;
    }

    public List<C_ImportField> SourceFields
    {
      get => _sourceFields;
      set => _sourceFields = value;
    }

    /// <summary>
    /// Builds a new BindingSource on each read. Two sources with the same title make Dictionary.Add
    /// throw here, and nothing catches it.
    /// </summary>
    public BindingSource BindingSourceFields
    {
      get
      {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (C_ImportField p in SourceFields)
        {
          fields.Add(p.FieldTitle, p.FieldName);
        }

        return new BindingSource(fields, null);
      }
    }
    #endregion
  }
}
