/*
 * Wraps an MSHTML element, or an already built C_HtmlPropertiesBase, and picks the property object
 * that edits it. Load first builds a C_HtmlPropertiesBase snapshot. It then swaps in a table,
 * table cell or image property object when the element is of that kind, while ObjectData keeps the
 * raw element. Save forwards to whichever object Load chose, so edits reach the element only when
 * Save runs. The row and column methods act on the element directly, not through the property
 * object, and like Load they swallow every exception.
 */
using mshtml;

namespace HtmlEditorClassLibrary
{
    public class C_HtmlProperties
    {
        private object _objectProperties;
        private object _objectData;
        private string _tagName;

        /// <summary>
        /// Null when ObjectProperties has been set to an object that is not a C_HtmlPropertiesBase.
        /// </summary>
        public string TagName
        {
            get
            {
                string returnValue = null;
                try
                {
                    if (_objectProperties is C_HtmlPropertiesBase cHtmlProperties)
                    {
                        returnValue = cHtmlProperties.TagName;
                    }
                }
                catch
                {
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Settable from outside; Save and TagName act on it only when it is one of the property
        /// types they test for.
        /// </summary>
        public object ObjectProperties
        {
            get
            {
                return _objectProperties;
            }
            set
            {
                _objectProperties = value;
            }
        }

        public object ObjectData
        {
            get { return _objectData; }
        }

        /// <summary>
        /// Null unless the wrapped element is an HTMLTable.
        /// </summary>
        public HTMLTable Table
        {
            get
            {
                return (ObjectData as HTMLTable);
            }
        }

        public C_HtmlProperties(object value)
        {
            Load(value);
        }

        /// <summary>
        /// Builds new property objects from the current element, so its attributes are read again
        /// and any unsaved edits are discarded.
        /// </summary>
        public void Load()
        {
            Load(ObjectData);
        }

        public void Load(object value)
        {
            try
            {
                // An existing property object is reused as it stands, and its element becomes
                // ObjectData.
                if (value is C_HtmlPropertiesBase)
                {
                    _objectProperties = value;
                    _objectData = (_objectProperties as C_HtmlPropertiesBase).ObjectData;
                }
                else
                {
                    var normal = new C_HtmlPropertiesBase(value);
                    _objectProperties = normal;
                    _objectData = normal.ObjectData;

                    // These are independent ifs, so the last matching kind wins. Each specialised
                    // object is assigned only after its constructor returns, so if that
                    // constructor throws, the plain snapshot stays in place.
                    if (normal.ObjectData is HTMLTable)
                    {
                        _objectProperties = new C_HtmlTableProperties(value as HTMLTable);
                    }

                    if (normal.ObjectData is HTMLTableCell)
                    {
                        _objectProperties = new C_HtmlTableCellProperties(value as HTMLTableCell);
                    }

                    if(normal.ObjectData is HTMLImg)
                    {
                        _objectProperties = new C_HtmlImgProperties(value as HTMLImg);
                    }
                    
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Table and image property objects are saved first and return early. Anything else that is
        /// a C_HtmlPropertiesBase reaches the last cast, where the virtual Save runs the override
        /// of its runtime type. An object of any other type is not saved.
        /// </summary>
        public void Save()
        {
            C_HtmlTableProperties htmlTableProperties = _objectProperties as C_HtmlTableProperties;
            if (htmlTableProperties != null)
            {

                htmlTableProperties.Save();
                return;
            }

            C_HtmlImgProperties HtmlImgProperties = _objectProperties as C_HtmlImgProperties;
            if (HtmlImgProperties != null)
            {
                HtmlImgProperties.Save();
                return;
            }

            C_HtmlPropertiesBase htmlPropertiesBase = _objectProperties as C_HtmlPropertiesBase;
            if (htmlPropertiesBase != null)
            {
                htmlPropertiesBase.Save();
            }
        }

        /// <summary>
        /// The default index of -1 appends the row at the end, as in the DOM insertRow rule; any
        /// other index inserts before the row at that position.
        /// </summary>
        public void InsertRow(int index = -1)
        {
            try
            {
                var table = ObjectData as HTMLTable;
                if (table != null)
                {
                    int columns = 0;
                    try
                    {
                        // Calling item(0) returns the first row; its cell
                        // count decides how many cells the new row gets, and an empty table gives
                        // a row with no cells.
                        HTMLTableRow firstRow = table.rows.item(0) as HTMLTableRow;
                        if (firstRow != null)
                        {
                            columns = firstRow.cells.length;
                        }
                    }
                    catch
                    {
                    }
                    // If insertRow throws for an out-of-range index, the outer catch ends the call
                    // with no row added. Example: when the first row has 3 cells, the loop calls
                    // insertCell three times, each appending to the new row.
                    HTMLTableRow nRow = table.insertRow(index) as HTMLTableRow;
                    if (nRow != null)
                    {
                        for (int i = 0; i < columns; i++)
                        {
                            nRow.insertCell();
                        }

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the row at index, where -1 means the last row. An index past the end throws and
        /// is swallowed, leaving the table unchanged.
        /// </summary>
        public void DeleteRow(int index = -1)
        {
            try
            {
                var table = ObjectData as HTMLTable;
                if (table != null)
                {
                    table.deleteRow(index);//last
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Inserts one cell at index in every row, with -1 appending. The catch sits outside the
        /// loop, so a row where the insert throws ends the loop: earlier rows keep their new cell
        /// and later rows get none.
        /// </summary>
        public void InsertColumn(int index = -1)
        {
            try
            {
                var table = ObjectData as HTMLTable;
                if (table != null)
                {
                    foreach (HTMLTableRow row in table.rows)
                    {
                        row.insertCell(index);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as InsertColumn: removes the cell at index from each row in turn, and a row
        /// too short for index stops the loop with earlier deletions kept.
        /// </summary>
        public void DeleteColumn(int index = -1)
        {
            try
            {
                var table = ObjectData as HTMLTable;
                if (table != null)
                {
                    foreach (HTMLTableRow row in table.rows)
                    {
                        row.deleteCell(index);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
