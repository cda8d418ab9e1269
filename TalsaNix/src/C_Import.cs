/*
 * Lists a table's columns for data binding.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace TalsaNix
{
  public class C_Import
  {
    #region body
    private BindingSource GetColumnsBindingSource(DataTable table)
    {
      Dictionary<string, string> fields = new Dictionary<string, string>();
      try
      {
       foreach (DataColumn p in table.Columns)
        {
          try
          {
            string s = p.ColumnName;
            if (p.Caption != p.ColumnName)
            {
              s = p.Caption;
            }
            // The caption is the key when it differs from the column name. A repeated key makes
            // Add throw and that column is skipped, and a null table yields an empty source.
            fields.Add(s, p.ColumnName);
          }
          catch
          {
            ;
          }
        }        
      }
      catch
      {
        ;
      }

      return new BindingSource(fields, null);
    }
    #endregion
  }
}
