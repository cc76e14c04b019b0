// Stands in for the dialog framework's option repository: data an option panel edits, registered
// with the options container, which flushes (saves) or cancels it on OK/Apply/Cancel and listens
// to its value-changed notification.
using CATSession = com.quavanex.catjsystem.catjsyprocess.CATSession;

namespace com.quavanex.catjdialog
{
    public abstract class CATOptionRepository : CATCallbackSource
    {
        private static readonly CATNotification _valueChanged = new CATNotification("OptionsValueChanged");

        public virtual CATNotification getValueChangedNotification() { return _valueChanged; }

        public abstract void flush(CATSession iSession, bool isAdmin);

        public abstract void cancel(CATSession iSession, bool isAdmin);
    }
}
