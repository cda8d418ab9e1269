/*
 * Holds the column name, data type and size that describe one filter field. All three are set
 * through the constructor and can be changed later through properties, and size defaults to zero.
 */
using System;

namespace UsFilterLib
{
  public class C_FilterField
  {
    private string _columnName;
    private Type _dataType;
    private int _size;

    public C_FilterField(string columnName, Type dataType, int size = 0)
    {
      _columnName = columnName;
      _dataType = dataType;
      _size = size;
    }
    public string ColumnName
    {
      get { return _columnName; }
      set { _columnName = value; }
    }
    public Type DataType
    {
      get { return _dataType; }
      set { _dataType = value; }
    }
    public int Size
    {
      get { return _size; }
      set { _size = value; }
    }
  }
}
