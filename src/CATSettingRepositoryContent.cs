/*
 * Shows and edits the attributes of one settings repository in a four-column table.
 * onDocumentChanged reads the environment, user and repository from the document name and builds a
 * CATSetting for that environment and user. update then copies the repository's attributes into
 * parallel arrays of names, values, types and locks, indexed by row. The table asks for rows
 * through decimal keys that getKeys produces and the cell methods parse back into array indexes.
 * Selecting a row fills the edit fields; onSet, onSave, onReset and onDelete send changes to the
 * setting manager and then call update to reload the arrays and refresh the table.
 */
using System;

using com.ms.vjsharp.lang;
using com.quavanex.catjsystem;
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsysetting;
using com.quavanex.catjsystem.catjsyenv;


namespace com.quavanex.catjsystem.catjsyadmin
{
    /// <summary>
    /// <b>Role</b>: Dialog for Repository settings.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public partial class CATSettingRepositoryContent : CATKeyTableModel
    {
        /// <summary>
        /// Setting manager for the current environment and user. It is null until onDocumentChanged
        /// builds one, and stays null if building fails, in which case update returns without
        /// loading anything.
        /// </summary>
        private CATSetting _manager;
        private string _envName;
        private string _userName;
        private string _repositoryName;
        /// <summary>
        /// Parallel arrays with one entry per attribute in row order, all filled by update with the
        /// same length; a row key parses to an index into each of them.
        /// </summary>
        private string[] _names;
        private string[] _values;
        private int[] _types;
        private int[] _locks;

        /// <summary>
        /// Display names for the Type column; getCell indexes this array directly by the stored
        /// type code.
        /// </summary>
        private static string[] _attributeNames = new String[]{
         "unknown",
         "string",
         "integer",
         "float",
         "double",
         "short",
         "boolean",
         "long",
         "XML"       
    };
        public CATTable _Content;
        public CATFrame _Frame;
        public CATTextField _Name;
        public CATLabel _Title;
        public CATTextField _Value;
        public CATTextField _Type;
        public CATComboBox _ComboType;
        public CATComboBox _ComboLock;


        public CATSettingRepositoryContent()
        {
            _manager = null;
        }
        /// <summary>
        /// Reads the document name as environment/user/repository: for example, "env1/user1/Test"
        /// gives environment env1, user user1 and repository Test. A missing name, or one without
        /// '/', falls back to default, Administrator and Test. The method then loads the repository
        /// and makes this object the table's model.
        /// </summary>
        public virtual void onDocumentChanged(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            string documentName = CATDocumentManager.getDocument(_Frame);
            // Taken before the fields are overwritten, so it holds the previous environment and
            // user for the comparison below.
            string envUser = _envName + "/" + _userName;
            if (documentName == null || documentName.IndexOf('/') < 0)
            {
                _envName = "default";
                _userName = "Administrator";
                _repositoryName = "Test";
            }
            else
            {
                _envName = documentName.Substring(0, documentName.IndexOf('/'));
                documentName = documentName.Substring(documentName.IndexOf('/') + 1);
                _userName = documentName.Substring(0, documentName.IndexOf('/'));
                _repositoryName = documentName.Substring(documentName.IndexOf('/') + 1);
            }
            // The setting manager is built for the first environment and user seen; a later
            // document naming another environment or user gets a new one, and documents of the
            // same environment and user reuse it.
            if (!envUser.Equals(_envName + "/" + _userName))
                _manager = null;
            if (_manager == null)
            {
                try
                {

                    CATEnvironment env = new CATEnvironment(_envName);
                    env.substitute("%USER%", _userName);
                    _manager = new CATSetting(env, false);
                }
                catch (CATSystemException exc)
                {
                    // On failure _manager stays null, so update loads nothing and the arrays keep
                    // their previous rows.
                    new CATMessageBox(_Frame, "Init failed");
                }
            }
            this.update();
            _Title.setTitle(_envName + " / " + _userName + " / " + _repositoryName);
            _Content.setKeyModel(this);
        }
        /// <summary>
        /// Columns are 0 name, 1 type name, 2 empty text (the lock is read through getState
        /// instead) and 3 value; for example, key "4" with column 3 returns _values[4].
        /// </summary>
        public override string getCell(string iKey, int iColumn)
        {
            int rowNumber;
            rowNumber = Int32.Parse(iKey);
            // Before the first successful load the arrays are null, and every cell is empty text.
            if (_names == null || _types == null || _locks == null)
               return ""; 
            if (iColumn >= getColumnCount())
                return "invalid column: " + iColumn;
            if (rowNumber >= _names.Length)
                return "invalid row: " + rowNumber;
            if (iColumn == 2)
                return "";
            if (iColumn == 1)
                return _attributeNames[_types[rowNumber]];
            if (iColumn == 3)
                return _values[rowNumber];
            if (iColumn == 0)
                return _names[rowNumber];
            return "invalid";
        }
        /// <summary>
        /// Lock of the row parsed from the key; any nonzero lock value reads as true.
        /// </summary>
        public override bool getState(string iKey, int iColumn)
        {
            return _locks[Int32.Parse(iKey)] != 0;
        }
        public virtual void setState(string iKey, int iColumn, bool iVal)
        {
            _locks[Int32.Parse(iKey)] = (iVal) ? 1 : 0;
        }
        public virtual string getLink(int iRow, int iColumn)
        {
            return null;
        }
        public override int getColumnCount() { return 4; }
        public override string getColumnTitle(int iColumn)
        {
            if (iColumn == 0)
                return _Frame.getNLS("Column.Name", "Name");
            if (iColumn == 3)
                return _Frame.getNLS("Column.Value", "Value");
            if (iColumn == 2)
                return _Frame.getNLS("Column.Lock", "Lock");
            if (iColumn == 1)
                return _Frame.getNLS("Column.Type", "Type");
            return "unknown";
        }
        public virtual string getImage(int iRow, int Column)
        {
            return "Folder.gif";
        }
        public override int getKeyCount()
        {
            if (_names == null)
                return 0;
            return _names.Length;
        }
        /// <summary>
        /// Column 2, the lock column, reports type 2, and every other column reports 0.
        /// </summary>
        public override int getType(string iKey, int iColumn)
        {
            if (iColumn == 2)
                return 2;
            return 0;
        }
        /// <summary>
        /// Selecting a row copies it into the edit fields. Clicking the lock column (2) also flips
        /// the row's lock and writes the whole row back through onSet, which works because onSet
        /// takes the name, value, type and lock from the fields just filled here.
        /// </summary>
        public virtual void onCellSelect(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            CATTable table = (CATTable)iDialog;

            CATCellSelection selection = table.getSelection();
            // Ignores selections past the last loaded row.
            if (selection._row >= _names.Length)
                return;
            if (selection._column == 2)
                _locks[selection._row] = 1 - _locks[selection._row];

            _Name.setText(_names[selection._row]);
            _Value.setText(_values[selection._row]);
            String typeName = null;
            // Type names here are lower case to match the names onSet parses, with "xml" where the
            // Type column shows "XML". A type without a name gives "unknown type", which onSet
            // writes as a plain string.
            if (_types[selection._row] == CATSetting.STRING)
                typeName = "string";
            else if (_types[selection._row] == CATSetting.INTEGER)
                typeName = "integer";
            else if (_types[selection._row] == CATSetting.FLOAT)
                typeName = "float";
            else if (_types[selection._row] == CATSetting.DOUBLE)
                typeName = "double";
            else if (_types[selection._row] == CATSetting.SHORT)
                typeName = "short";
            else if (_types[selection._row] == CATSetting.BOOLEAN)
                typeName = "boolean";
            else if (_types[selection._row] == CATSetting.LONG)
                typeName = "long";
            else if (_types[selection._row] == CATSetting.XML)
                typeName = "xml";
            else
                typeName = "unknown type";
            _ComboType.setSelection(typeName);
            if (_locks[selection._row] != 0)
                _ComboLock.setSelection("true");
            else
                _ComboLock.setSelection("false");
            if (selection._column == 2)
                this.onSet(null, null, null);
            _Content.getKeyModel().refreshContent();
        }
        public virtual void onClose(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            // Closing removes the current document from the frame's document manager stack.
            CATDocumentManager.getDocumentManager(_Frame).unstack();
        }
        public virtual void onRefresh(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            this.update();
        }

        /// <summary>
        /// Saves the repository through the manager; a failure shows a message box, and the table
        /// is reloaded either way.
        /// </summary>
        public virtual void onSave(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            try
            {
                _manager.saveRepo(_repositoryName);
            }
            catch (CATSettingException exc)
            {
                new CATMessageBox(_Frame, "Save Failed");
            }
            this.update();
        }
        /// <summary>
        /// Resets the repository through the manager; as with save, a failure shows a message box
        /// and the table is reloaded afterwards.
        /// </summary>
        public virtual void onReset(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            try
            {
                _manager.resetRepo(_repositoryName);
            }
            catch (CATSettingException exc)
            {
                new CATMessageBox(_Frame, "Reset Failed");
            }
            this.update();
        }
        /// <summary>
        /// Deletes the attribute named in the Name field, clears both edit fields and reloads, also
        /// after a failure.
        /// </summary>
        public virtual void onDelete(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            try
            {
                _manager.delete(_repositoryName, _Name.getText(), 1);
            }
            catch (CATSettingException exc)
            {
                new CATMessageBox(_Frame, "Delete Failed");
            }
            _Name.setText("");
            _Value.setText("");
            this.update();
        }
        /// <summary>
        /// Writes the attribute named in the edit field with the value, type and lock of the fields,
        /// then reloads the table; a value that does not parse as its type is not written.
        /// </summary>
        public virtual void onSet(CATDialog iDialog, CATNotification iNotification, Object iData)
        {
            string type = _ComboType.getSelection();
            string text = _Value.getText();
            // The lock is 1 only when the lock combo reads exactly "true".
            int lockValue = "true".Equals(_ComboLock.getSelection()) ? 1 : 0;
            // Numbers parse with the invariant culture, so "1.5" is a valid float while "1,5"
            // throws FormatException and nothing is written.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                Object value = text;
                // Any type not listed here, including "string" and "unknown type", writes the raw
                // text. Boolean.Parse accepts only true or false, ignoring case and surrounding
                // spaces. A value outside its type's range, such as 70000 for short, throws
                // OverflowException.
                if ("integer".Equals(type))
                    value = Int32.Parse(text, culture);
                else if ("float".Equals(type))
                    value = Single.Parse(text, culture);
                else if ("double".Equals(type))
                    value = Double.Parse(text, culture);
                else if ("short".Equals(type))
                    value = Int16.Parse(text, culture);
                else if ("boolean".Equals(type))
                    value = Boolean.Parse(text);
                else if ("long".Equals(type))
                    value = Int64.Parse(text, culture);
                else if ("xml".Equals(type))
                    value = (sbyte[])(Array)System.Text.Encoding.UTF8.GetBytes(text);
                _manager.setAttribute(_repositoryName, _Name.getText(), value, lockValue);
            }
            catch (CATSettingException exc)
            {
                new CATMessageBox(_Frame, "Set Failed");
            }
            catch (FormatException exc)
            {
                new CATMessageBox(_Frame, "Set Failed");
            }
            catch (OverflowException exc)
            {
                new CATMessageBox(_Frame, "Set Failed");
            }
            // The reload runs after success and after each caught failure alike.
            this.update();
        }
        /// <summary>
        /// Reloads the arrays from the manager and refreshes the table; it does nothing when there
        /// is no manager.
        /// </summary>
        private void update()
        {
            try
            {
                if (_manager == null)
                    return;
                CATSetting.CATAttribute[] attributes;
                  attributes = _manager.getAttributes(_repositoryName);
                // With no attribute list, names and values are cleared, so getKeyCount gives 0
                // rows.
                if (attributes == null)
                {
                    _values=null;
                    _names = null; 
                    refreshContent();
                    return; 
                }
                int number = attributes.Length;
                _values = new String[number];
                _names = new String[number];
                _types = new int[number];
                _locks = new int[number];
                // Each value is read with the getter for its type and turned into text; the
                // fallbacks passed in are "unknown", 0, 1 for short, true for boolean and an empty
                // byte array for XML.
                for (int i = 0; i < number; i++)
                {
                    _names[i] = attributes[i]._name;
                    _types[i] = attributes[i]._type;
                    _locks[i] = attributes[i]._lock;
                    if (_types[i] == CATSetting.STRING)
                        _values[i] = _manager.getString(_repositoryName, attributes[i]._name, "unknown");
                    else if (_types[i] == CATSetting.INTEGER)
                    {
                        int val = _manager.getInt(_repositoryName, attributes[i]._name, 0);
                        _values[i] = new java.lang.Integer(val).ToString();
                    }
                    else if (_types[i] == CATSetting.FLOAT)
                    {
                        float val = _manager.getFloat(_repositoryName, attributes[i]._name, 0);
                        _values[i] = new java.lang.Float(val).ToString();
                    }
                    else if (_types[i] == CATSetting.DOUBLE)
                    {
                        double val = _manager.getDouble(_repositoryName, attributes[i]._name, 0);
                        _values[i] = new java.lang.Double(val).ToString();
                    }
                    else if (_types[i] == CATSetting.SHORT)
                    {
                        short val = _manager.getShort(_repositoryName, attributes[i]._name, 1);
                        _values[i] = new java.lang.Short(val).ToString();
                    }
                    else if (_types[i] == CATSetting.BOOLEAN)
                    {
                        bool val = _manager.getBoolean(_repositoryName, attributes[i]._name, true);
                        _values[i] = new java.lang.Boolean(val).ToString();
                    }
                    else if (_types[i] == CATSetting.LONG)
                    {
                        long val = _manager.getLong(_repositoryName, attributes[i]._name, 0);
                        _values[i] = new java.lang.Long(val).ToString();
                    }
                    else if (_types[i] == CATSetting.XML)
                    {
                        sbyte[] empty = new sbyte[0];
                        sbyte[] value = _manager.getXML(_repositoryName, attributes[i]._name, empty);
                        _values[i] = StringImpl.createString(value);
                    }
                    else
                        _values[i] = " unknown value";
                }
            }
            catch (CATSettingException exc)
            {
                // On a read failure a message box is shown, and the return skips refreshContent.
                new CATMessageBox(_Frame, "Init failed");
                return;
            }
            refreshContent();
            return;
        }
        /// <summary>
        /// Fills the requested slots with decimal row numbers starting at the offset: offset 10
        /// with three slots gives "10", "11" and "12", which getCell, getState and setState parse
        /// back with Int32.Parse.
        /// </summary>
        public override void getKeys(int iOffset, string[] oKeys)
        {
            for (int i = 0; i < oKeys.Length; i++)
                oKeys[i] = java.lang.Integer.toString(i + iOffset);
        }

    }
}
