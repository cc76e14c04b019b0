/*
 * Builds the URL of a reporting query over the event log from a dialog where the user picks fields
 * to filter on and fields to return. onCreate fills a shared list of FieldSelection entries: one
 * per event column after the first, and one per extension field of the connection. The controller,
 * as the filter table model, and the nested ReturnFieldsModel both read and write that list by row
 * index. Clicking a filter row loads its entry into the editor widgets through edit, and
 * onSetSelect writes them back through update. Any change hides the query link, and onQuery
 * rebuilds the URL and shows it again.
 */
using System;
using System.Text;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyeventlog;
using com.quavanex.catjsystem.catjsypersistency;

namespace com.quavanex.catjsystem.catjsyadmin
{
    public partial class CATEventLogQueryController : CATKeyTableModel
    {
        public CATTextField _SelectField;
        public CATComboBox _SelectComparator;
        public CATTextField _SelectValue;
        public CATComboBox _SelectEnum;
        public CATTable _SelectTable;

        public CATTable _ReturnTable;

        public CATTextField _SelectFormat;
        public CATTextField _OutDateFormat;
        public CATTextField _OutTimeFormat;

        public CATWebLink _QueryLink;
        /// <summary>
        /// Initial patterns shown in the output format fields by onCreate; onQuery replaces both
        /// with whatever the user typed there.
        /// </summary>
        private java.text.SimpleDateFormat outDateFormat = new java.text.SimpleDateFormat("d/M/yy");
        private java.text.SimpleDateFormat outTimeFormat = new java.text.SimpleDateFormat("H:mm:ss");

        /// <summary>
        /// Second table model over the same _fields list, backing the return-field table.
        /// </summary>
        private ReturnFieldsModel _returnModel;
        /// <summary>
        /// Holds FieldSelection entries whose position is the row key used by both table models, so
        /// its order must not change after onCreate.
        /// </summary>
        private java.util.Vector _fields;

        /// <summary>
        /// The comparator arrays are parallel: a FieldSelection's _comparator indexes ALL_CMP_ITEMS
        /// for display and ALL_CMP_QUERY for the URL. "=" sits at index 0 in both item arrays, so
        /// an equal-only field keeps index 0.
        /// </summary>
        private static String[] EQUAL_CMP_ITEMS = { "=" };
        private static String[] ALL_CMP_ITEMS = { "=", ">=", "<=", ">", "<" };
        private static String[] ALL_CMP_QUERY = { "eq", "ge", "le", "gt", "lt" };

       public virtual void onCreate( CATDialog iDialog, CATNotification iNotification, Object iData )
        {
            // Without a connection name the extension fields cannot be looked up. The dialog is
            // unstacked with a message and nothing below is set up, so _fields stays null.
            CATEventManagerImpl eventManager = CATEventManager.getImpl(iDialog.getSession().getEnv());
            if (eventManager.getConnectionName() == null)
            {
                CATDocumentManager docManager = CATDocumentManager.getDocumentManager(iDialog);
                docManager.unstack();
                docManager.MessageBox("EventLog Services not initialized", "EventLog Services has no connection definition. Cannot perform query.", 1);
                return;
            }

            _fields = new java.util.Vector();

            CATColumn[] allColumns = CATEvent.getStaticTableDef().getColumns();
            for (int i = 1; // Skip UID that is not to be edited
                i < allColumns.Length; i++)
                _fields.addElement(new FieldSelection(this, allColumns[i]));

            // Retrieve the customer-defined fields, and build up the table
            String[] extensionFields = CATEvent.getExtensionFields(eventManager.getConnectionName());
            for (int i = 0; i < extensionFields.Length; i++)
            {
                // Extension fields are modelled as string columns, so edit offers them only "="
                // and update stores their text unparsed.
                FieldSelection fieldSel = new FieldSelection(this, new CATColumnString(extensionFields[i], 0));
                _fields.addElement(fieldSel);
            }

            // Starts with the equal-only list until a row is clicked and edit sets the list for
            // that column type.
            _SelectComparator.setItems(EQUAL_CMP_ITEMS);

            _SelectEnum.setVisibility(false);
            // The field name is filled only by edit and is read back by onSetSelect to find the
            // entry to update, so the user cannot type it.
            _SelectField.setEnable(false);

            _OutDateFormat.setText(outDateFormat.toPattern());
            _OutTimeFormat.setText(outTimeFormat.toPattern());

            // No query has been built yet, so the link starts hidden.
            invalidateQuery();

            _returnModel = new ReturnFieldsModel(this);

            _SelectTable.setKeyModel(this);
            _SelectTable.setSelectionMode(CATTable.__MODE_NONE);

            _ReturnTable.setKeyModel(_returnModel);
            _ReturnTable.setSelectionMode(CATTable.__MODE_NONE);
            _ReturnTable.setToolbar(new CATSimpleMenuModel(_ReturnTable,
                new String[] { "SelectAllMI", "DeselectAllMI" }
                ));
// Routes the SelectAllMI and DeselectAllMI toolbar commands to onToolbarCommand by method name.
_ReturnTable.addCallback(_ReturnTable.getToolbarNotification(), this, "onToolbarCommand", null);
        }

        /// <summary>
        /// Sets every entry's return flag at once. The model then refreshes the table, and the link
        /// is hidden because the return list changed.
        /// </summary>
        public virtual void onToolbarCommand(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            CATMenuNotification menuNotification = (CATMenuNotification) iNotification;
            if (String.Equals(menuNotification.getCommand(), "SelectAllMI"))
            {
                _returnModel.setSelectionAll(true);
                invalidateQuery();
            }
            else if (String.Equals(menuNotification.getCommand(), "DeselectAllMI"))
            {
                _returnModel.setSelectionAll(false);
                invalidateQuery();
            }
        }

        /// <summary>
        /// Called by every handler that changes the query inputs, so a visible link always matches
        /// the last onQuery.
        /// </summary>
        private void invalidateQuery()
        {
            _QueryLink.setVisibility(false);
        }

        /// <summary>
        /// Applies the editor contents to the first entry whose column name equals the field text.
        /// If no row was clicked yet the text matches nothing and nothing is applied.
        /// </summary>
        public virtual void onSetSelect(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            invalidateQuery();
            for (int i = 0; i < _fields.size(); i++)
            {
                FieldSelection fieldSel = (FieldSelection)_fields.elementAt(i);
                if (String.Equals(fieldSel._column.getName(), _SelectField.getText()))
                {
                    try
                    {
                        fieldSel.update();
                    }
                    catch (CATDialogError e)
                    {
                        CATDocumentManager docManager = CATDocumentManager.getDocumentManager(iDialog);
                        docManager.MessageBox(e.getMessageClass(), e.getMessageDetails(), 1);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Row clicks on the filter table: a click in column 0 flips the selection checkbox. A
        /// click in any column then loads the row into the editor.
        /// </summary>
        public virtual void onCellAction(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            bool CLICK_ROW = true;
            int col = ((CATCellActionNotification)iNotification).getSelection()._column;
            int row = ((CATCellActionNotification)iNotification).getSelection()._row;

            if (col == 0)    // Checkbox of first column
            {
                String key = java.lang.Integer.toString(row);

                // XOR with true negates the state. For example, a selected row becomes unselected,
                // and setState then also clears its value.
                setState(key, col, (getState(key, col) ^ CLICK_ROW));

                invalidateQuery();
            }

            // Runs for every column, so a checkbox click also loads that row into the editor.
            FieldSelection field = (FieldSelection)_fields.elementAt(row);

            field.edit();
        }

        /// <summary>
        /// Same toggle as onCellAction but on the return flag. No editor is involved.
        /// </summary>
        public virtual void onReturnCell(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            bool CLICK_ROW = true;
            int col = ((CATCellActionNotification)iNotification).getSelection()._column;
            int row = ((CATCellActionNotification)iNotification).getSelection()._row;

            if (col == 0)    // Checkbox of first column
            {
                String key = java.lang.Integer.toString(row);

                _returnModel.setState(key, col, (_returnModel.getState(key, col) ^ CLICK_ROW));

                invalidateQuery();
            }
        }

        /// <summary>
        /// The URL carries the reporting servlet URI, a fixed processor class and the two output
        /// format patterns. Each selected entry adds one select parameter, and the comma-joined
        /// return fields are added when there are any.
        /// </summary>
        public virtual void onQuery(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            StringBuilder query = new StringBuilder();
            query.Append(CATServletManager.getURI(iDialog.getSession(), "reporting"));
            query.Append("?processor=com.quavanex.catjsystem.catjsyadmin.CATEventLogQuery");

            // The typed patterns go through SimpleDateFormat and are sent as toPattern,
            // URL-encoded.
            outDateFormat = new java.text.SimpleDateFormat(_OutDateFormat.getText());
            query.Append("&format.date=" + Uri.EscapeDataString(outDateFormat.toPattern()));

            outTimeFormat = new java.text.SimpleDateFormat(_OutTimeFormat.getText());
            query.Append("&format.time=" + Uri.EscapeDataString(outTimeFormat.toPattern()));

            int valueEntered = 0;
            int fieldToReturn = 0;
            StringBuilder returnedFields = new StringBuilder();

            for (int i = 0; i < _fields.size(); i++)
            {
                FieldSelection fieldSel = (FieldSelection)(_fields.elementAt(i));
                if (fieldSel._selected)
                {
                    // A selected entry with a null value or an empty string stops the whole query
                    // with a message. The link keeps whatever visibility it had.
                    if ((fieldSel._value == null)
                        || ((fieldSel._value is String)
                            && (((String)fieldSel._value).Length == 0)))
                    {
                        CATDocumentManager docManager = CATDocumentManager.getDocumentManager(iDialog);
                        docManager.MessageBox("Select Value undefined", "Value for parameter [" + fieldSel._column.getName() + "] is not defined.", 0);
                        return;
                    }

                    // Each selected field adds one parameter named after the column and the
                    // comparator, e.g. column X with _comparator 1 gives "&select.X.ge=" followed
                    // by the serialized value, URL-encoded.
                    query.Append("&select." + fieldSel._column.getName() + "." + ALL_CMP_QUERY[fieldSel._comparator] + "=" +
                        Uri.EscapeDataString(fieldSel.serializeValue()));
                    valueEntered++;
                }

                if (fieldSel._returned)
                {
                    // Comma only between names. For example, returning Source and Level gives
                    // "Source,Level".
                    if (fieldToReturn != 0) returnedFields.Append(",");
                    returnedFields.Append(fieldSel._column.getName());
                    fieldToReturn++;
                }
            }

            // With no return field checked, the parameter is omitted entirely.
            if (fieldToReturn > 0) query.Append("&format.fields=" + returnedFields.ToString());

            java.lang.System.@out.println("URL: " + query.ToString());
            _QueryLink.setURL(query.ToString());
            _QueryLink.setVisibility(true);
        }

        public override int getKeyCount()
        {
            return _fields.size();
        }

        public override int getColumnCount()
        {
            // Field, Type, Comparator and Value, matching the branches of getCell and
            // getColumnTitle.
            return 4;
        }

        /// <summary>
        /// Hides the base method and ignores the call; getEnable reports every cell as enabled
        /// regardless.
        /// </summary>
        public virtual new void setEnable(String iKey, int iCol, bool iValue)
        {
            // Do nothing
        }

        public override bool getEnable(String iKey, int iCol)
        {
            return true;
        }

        /// <summary>
        /// Keys are decimal row indices produced by getKeys, parsed back to index _fields.
        /// </summary>
        public override String getCell(String iKey, int iCol)
        {
            FieldSelection fieldSel = (FieldSelection)_fields.elementAt(int.Parse(iKey));

            if (iCol == 0) return fieldSel._column.getName();
            if (iCol == 1) return fieldSel.getDisplayType();
            if (iCol == 2) return fieldSel.getComparatorString();
            if (iCol == 3) return fieldSel.getDisplayValue();
            return null;
        }

        /// <summary>
        /// Only column 0 has state. Unchecking a row drops its value, so re-checking it requires
        /// entering the value again.
        /// </summary>
        public virtual new void setState(String iKey, int iCol, bool iVal)
        {
            if (iCol == 0)
            {
                FieldSelection fieldSel = (FieldSelection)_fields.elementAt(int.Parse(iKey));
                fieldSel._selected = iVal;
                if (!iVal) fieldSel._value = null;
            }
        }

        public override String getImage(String iKey, int iColumn)
        {
            return "";
        }

        public override String getLink(String iKey, int iColumn)
        {
            return null;
        }

        public override bool getState(String iKey, int iCol)
        {
            if (iCol == 0)
            {
                FieldSelection fieldSel = (FieldSelection)_fields.elementAt(int.Parse(iKey));
                return fieldSel._selected;
            }
            return false;
        }

        /// <summary>
        /// Column 0 is the only column given a type code other than 0, and its state is backed by
        /// _selected.
        /// </summary>
        public override int getType(String iKey, int iCol)
        {
            if (iCol == 0) return 2;
            return 0;
        }

        public override String getColumnTitle(int iCol)
        {
            if (iCol == 0) return _SelectTable.getNLS("Field", "Field");
            if (iCol == 1) return _SelectTable.getNLS("Type", "Type");
            if (iCol == 2) return _SelectTable.getNLS("Comparator", "Comparator");
            if (iCol == 3) return _SelectTable.getNLS("Value", "Value");
            return "";
        }

        /// <summary>
        /// Keys are consecutive indices from the offset. For example, offset 10 with three slots
        /// gives "10", "11" and "12".
        /// </summary>
        public override void getKeys(int iOffset, String[] oKeys)
        {
            for (int i = 0; i < oKeys.Length; i++)
                oKeys[i] = java.lang.Integer.toString(i + iOffset);
        }

        /// <summary>
        /// One-column model listing every field with a checkbox backed by _returned. It shares the
        /// parent's _fields list and row-index keys, so rows line up with the filter table.
        /// </summary>
        public class ReturnFieldsModel : CATKeyTableModel
        {
            private CATEventLogQueryController _parent;

            public ReturnFieldsModel(CATEventLogQueryController iParent)
            {
                _parent = iParent;
            }

            /// <summary>
            /// Flags are changed directly on the entries, so refreshContent is needed to redraw the
            /// checkboxes.
            /// </summary>
            public virtual void setSelectionAll(bool iVal)
            {
                for (int i = 0; i < _parent._fields.size(); i++)
                {
                    FieldSelection fieldSel = (FieldSelection)_parent._fields.elementAt(i);
                    fieldSel._returned = iVal;
                }

                refreshContent();
            }

            public override int getKeyCount()
            {
                return _parent._fields.size();
            }

            public override int getColumnCount()
            {
                return 1;
            }

            public virtual new void setEnable(String iKey, int iCol, bool iValue)
            {
                // Do nothing
            }

            public override bool getEnable(String iKey, int iCol)
            {
                return true;
            }

            public override String getCell(String iKey, int iCol)
            {
                int i = int.Parse(iKey);
                FieldSelection fieldSel = (FieldSelection)_parent._fields.elementAt(i);

                if (iCol == 0) return fieldSel._column.getName();
                return null;
            }

            public virtual new void setState(String iKey, int iCol, bool iVal)
            {
                if (iCol == 0)
                {
                    int i = int.Parse(iKey);
                    FieldSelection fieldSel = (FieldSelection)_parent._fields.elementAt(i);
                    fieldSel._returned = iVal;
                }
            }

            public override String getImage(String iKey, int iColumn)
            {
                return "";
            }

            public override String getLink(String iKey, int iColumn)
            {
                return null;
            }

            public override bool getState(String iKey, int iCol)
            {
                if (iCol == 0)
                {
                    int i = int.Parse(iKey);
                    FieldSelection fieldSel = (FieldSelection)_parent._fields.elementAt(i);
                    return fieldSel._returned;
                }
                return false;
            }

            public override int getType(String iKey, int iCol)
            {
                if (iCol == 0) return 2;
                return 0;
            }

            public override String getColumnTitle(int iCol)
            {
                // Reuses the filter table's NLS lookup for the column title.
                if (iCol == 0) return _parent._SelectTable.getNLS("Field", "Field");
                return "";
            }

            public override void getKeys(int iOffset, String[] oKeys)
            {
                for (int i = 0; i < oKeys.Length; i++)
                    oKeys[i] = java.lang.Integer.toString(i + iOffset);
            }
        }

        public partial class FieldSelection
        {
            /// <summary>
            /// One query row: the column, whether it filters (_selected) or is returned
            /// (_returned), the comparator index into the parallel arrays, and the filter value.
            /// The value is a string, an enum selection, an Integer, a CATDate or a CATTime,
            /// depending on update.
            /// </summary>
            public CATColumn _column;
            public bool _selected;
            public bool _returned;
            public int _comparator = 0;
            public Object _value;
            private CATEventLogQueryController _parent;

            public FieldSelection(CATEventLogQueryController iParent, CATColumn iColumn)
            {
                _parent = iParent;
                _selected = false;
                _returned = false;
                _comparator = 0;
                _column = iColumn;
            }

            public virtual String getComparatorString()
            {
                return ALL_CMP_ITEMS[_comparator];
            }

            public virtual String getDisplayValue()
            {
                if (_value == null) return "";
                return _value.ToString();
            }

            /// <summary>
            /// The text placed in the URL. A java.util.Date is formatted with the default date-time
            /// format of DateFormat, not with the output patterns; any other value uses ToString.
            /// </summary>
            public virtual String serializeValue()
            {
                if (_value == null) return null;
                if (_value is java.util.Date) return java.text.DateFormat.getDateTimeInstance().format((java.util.Date)_value);
                return _value.ToString();
            }

            public virtual String getDisplayType()
            {
                // Strips everything up to and including "CATColumn" from the runtime type name.
                // For example, CATColumnInteger gives "Integer", and a name without "CATColumn" is
                // returned unchanged.
                String typeName = _column.GetType().Name;
                int index = typeName.IndexOf("CATColumn", StringComparison.Ordinal);
                if (index >= 0) typeName = typeName.Substring(index + "CATColumn".Length);
                return typeName;
            }

            /// <summary>
            /// Loads this entry into the editor. It fills the field name and shows either the enum
            /// combo or the text box with the current value. It offers all comparators only for
            /// integer and date columns, and sets the format field.
            /// </summary>
            public virtual void edit()
            {
            _parent._SelectField.setText(_column.getName());
                String value = getDisplayValue();
                if (_column is CATEvent.CATColumnEnum)
                {
                    _parent._SelectValue.setVisibility(false);
                    _parent._SelectEnum.setVisibility(true);
                    _parent._SelectEnum.setItems(((CATEvent.CATColumnEnum)_column).getItems());
                    _parent._SelectEnum.setSelection(value);
                }
                else
                {
                    _parent._SelectValue.setVisibility(true);
                    _parent._SelectEnum.setVisibility(false);
                    _parent._SelectValue.setText(value);
                }
                if
                    ((_column is CATColumnInteger)
                       || (_column is CATColumnDate))
                {
                    _parent._SelectComparator.setItems(ALL_CMP_ITEMS);
                    _parent._SelectComparator.setSelection(_comparator);
                }
                else
                {
                    _parent._SelectComparator.setItems(EQUAL_CMP_ITEMS);
                    _parent._SelectComparator.setSelection(_comparator);
                }
                if (_column is CATColumnDate)
                {
                    // The date pattern is reset to "d/M/yy" on every edit, so a pattern typed for
                    // an earlier row is not kept. update parses with whatever pattern the field
                    // holds then.
                    java.text.SimpleDateFormat df = new java.text.SimpleDateFormat("d/M/yy");
                    _parent._SelectFormat.setText(df.toPattern());
                    _parent._SelectFormat.setEnable(true);
                }
                else
                {
                    // For non-date columns the format field just shows the type name and is
                    // disabled.
                    _parent._SelectFormat.setText(getDisplayType());
                    _parent._SelectFormat.setEnable(false);
                }
            }

            /// <summary>
            /// Reads the edited field back: the enum choice or the typed value (parsed by column
            /// type, dates with the pattern of _SelectFormat) and the comparator. A value that does
            /// not parse raises CATDialogError and the field is left as it was.
            /// </summary>
            public virtual void update()
            {
                // Empty text is not parsed and stays as the empty string, which onQuery rejects
                // for a selected row. Columns other than integer, date and time keep the raw text.
                String text = _parent._SelectValue.getText();
                Object value = text;
                if (_column is CATEvent.CATColumnEnum)
                    value = _parent._SelectEnum.getSelection();
                else if (text.Length > 0)
                {
                    try
                    {
                        if (_column is CATColumnInteger) value = java.lang.Integer.valueOf(text);
                        if (_column is CATColumnDate) value = new CATDate(new java.text.SimpleDateFormat(_parent._SelectFormat.getText()).parse(text).getTime());
                        // Time values always use the fixed pattern "H:mm:ss" rather than the
                        // format field.
                        if (_column is CATColumnTime) value = new CATTime(new java.text.SimpleDateFormat("H:mm:ss").parse(text).getTime());
                    }
                    catch (Exception)
                    {
                        throw new CATDialogError("Invalid value", "Value [" + text + "] is not a valid " + getDisplayType() + " for parameter [" + _column.getName() + "].");
                    }
                }
                // Maps the shown comparator back to its index; a selection not found in
                // ALL_CMP_ITEMS falls back to 0, "=". For example, ">" gives 3, which onQuery
                // sends as "gt".
                int index = Array.IndexOf(ALL_CMP_ITEMS, _parent._SelectComparator.getSelection());
                _comparator = (index < 0) ? 0 : index;
                _value = value;
                // The parent table is redrawn so the Comparator and Value columns show the new
                // values.
                _parent.refreshContent();
            }
            }
    }
}
