/*
 * Serves both as the dialog controller and as the table model for timing totals from
 * CATCallbackJournal. The toolbar turns journaling on or off and refreshes the view; the table
 * lists either every class or, after a click on a class, that class's methods, each with a call
 * count and a total time. start rebuilds a sorted name snapshot and two hashtables of count and
 * time strings, reading class or method totals according to _class, and stop drops them.
 * onCellSelect flips _class and calls start before refreshContent so the refreshed view reads the
 * new snapshot.
 */
using com.quavanex.catjdialog;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;
using java.util;
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjsystem.catjsyadmin
{
    public class CATPerformanceMonitor : CATKeyTableModel
    {
        public CATTable _Table;
        private CATSimpleMenuModel _menu;
        private static readonly string[] _commands = { "Start", "Stop", "Refresh" };
        private string[] _names;
        /// <summary>
        /// Name-to-string maps filled by start; getCell returns "NULL" while they are unset.
        /// </summary>
        private Hashtable _count;
        private Hashtable _time;
        /// <summary>
        /// Class whose methods are listed; null means the class list is shown.
        /// </summary>
        private string _class;
        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            _Table.setKeyModel(this);
            _menu = new CATSimpleMenuModel(_Table, _commands);
            _Table.setToolbar(_menu);
        }

        public virtual void onToolbar(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            string command = ((CATMenuNotification)iNotification).getCommand();
            // Commands are matched by their names in _commands; any other command does nothing.
            if (StringImpl.equals(command, "Start"))
            {
                // Start and Stop only change whether the journal collects; the table changes only
                // on Refresh or a cell selection.
                CATCallbackJournal.setActive(true);
            }
            else if (StringImpl.equals(command, "Stop"))
            {
                CATCallbackJournal.setActive(false);
            }
            else if (StringImpl.equals(command, "Refresh"))
            {
                refreshContent();
            }
        }

        /// <summary>
        /// A click on a class lists its methods, a click on a method drops back to the class list;
        /// either clears the selection.
        /// </summary>
        public virtual void onCellSelect(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            if (_class == null)
            {
                // With _class null the rows are classes, so the selected key is a class name.
                _class = _Table.getSelection()._key;
                start(iDialog.getSession());
                refreshContent();
            }
            else
            {
                _class = null;
                start(iDialog.getSession());
                refreshContent();
            }
            // The selection is cleared so the next click is read against the new list.
            _Table.setSelection(null);
        }

        public override void start(CATSession iSession)
        {
            Vector names = new Vector();
            Enumeration classes;
            if (_class == null)
            {
                classes = CATCallbackJournal.getClasses();
                while (classes.hasMoreElements())
                {
                    names.addElement(CastHelper.genCastToString(classes.nextElement()));
                }
            }
            else
            {
                Enumeration methods = CATCallbackJournal.getMethods(_class);
                while (methods.hasMoreElements())
                {
                    names.addElement(CastHelper.genCastToString(methods.nextElement()));
                }
            }
            // Sorting keeps the row order the same across refreshes, since the journal's
            // enumeration order is not used.
            CATUtilities.sort(names);
            int count = names.size();
            if (count >= 0)
            {
            }
            else
            {
                throw new java.lang.NegativeArraySizeException();
            }
            _names = new string[count];
            names.copyInto(_names);
            _count = new Hashtable();
            _time = new Hashtable();
            // Totals are stored as decimal strings, e.g. a total time of 1234 is stored as "1234".
            for (int i = 0; i < _names.Length; i++)
            {
                if (_class == null)
                {
                    // Class rows use the one-argument totals; method rows pass both _class and the
                    // method name.
                    _time.put(_names[i], java.lang.Long.toString(CATCallbackJournal.getTotalTime(_names[i])));
                    _count.put(_names[i], java.lang.Long.toString(CATCallbackJournal.getTotalCount(_names[i])));
                }
                else
                {
                    _time.put(_names[i], java.lang.Long.toString(CATCallbackJournal.getTotalTime(_class, _names[i])));
                    _count.put(_names[i], java.lang.Long.toString(CATCallbackJournal.getTotalCount(_class, _names[i])));
                }
            }
        }

        public override void stop(CATSession iSession)
        {
            _names = null;
            _time = null;
            _count = null;
        }

        public override int getColumnCount()
        {
            return 3;
        }

        public override string getColumnTitle(int iCol)
        {
            if (iCol == 0)
            {
                return "Name";
            }
            if (iCol == 1)
            {
                return "Count";
            }
            // Any column other than 0 or 1 gets the time title.
            return "Elapse Time (ms)";
        }

        public override string getCell(string iKey, int iCol)
        {
            if (iCol == 0)
            {
                return iKey;
            }
            // Column 1 shows the count; every other column past 0 falls to the else branch and
            // shows the time.
            if (iCol == 1)
            {
                if (_count != null)
                {
                    return CastHelper.genCastToString(_count.get(iKey));
                }
                return "NULL";
            }
            else
            {
                if (_count != null)
                {
                    return CastHelper.genCastToString(_time.get(iKey));
                }
                return "NULL";
            }
        }

        public override void getKeys(int iOffset, string[] oKeys)
        {
            // Fills from index 0 for every name; iOffset is not used, so oKeys must hold at least
            // _names.Length entries.
            for (int i = 0; i < _names.Length; i++)
            {
                oKeys[i] = _names[i];
            }
        }

        public override int getKeyCount()
        {
            // Requires start to have run since the last stop, since _names is null otherwise.
            return _names.Length;
        }

        public CATPerformanceMonitor()
        {
            // Until start runs all data fields are null, and a null _class makes the first view
            // the class list.
            _names = null;
            _count = null;
            _time = null;
            _class = null;
        }

        [JavaFlags(4227077), JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        public override object MemberwiseClone()
        {
            ObjectImpl.clone(this);
            return base.MemberwiseClone();
        }

        [JavaFlags(4227073)]
        public override string ToString()
        {
            return ObjectImpl.jloToString(this);
        }
    }
}
