/*
 * Adds comments to, and stops, the session's requests record. The record is fetched from the
 * session with CATRequestsRecord.get on each call instead of being kept in a field, and onCreate
 * does nothing. onComment writes the text field into the record and clears it; onStop closes the
 * record when there is one and unstacks the dialog in both cases.
 */
using com.quavanex.catjdialog;
using com.quavanex.catjsystem.catjsyhttprecord;
using com.ms.vjsharp.cor;
using com.ms.vjsharp.lang;

namespace com.quavanex.catjsystem.catjsyadmin
{
    public class CATODTRequestsController
    {
        public CATTextField _CommentArea;
        public CATODTRequestsController()
        {
        }

        public virtual void onCreate(CATDialog iDialog, CATNotification iNotification, object iData)
        {
        }

        public virtual void onComment(CATDialog iSource, CATNotification iNotification, object iData)
        {
            CATRequestsRecord record = CATRequestsRecord.get(iSource.getSession());
            // With no record the comment is dropped and the field keeps its text.
            if (record == null)
            {
                return;
            }
            record.writeComment(_CommentArea.getText());
            _CommentArea.setText("");
        }

        public virtual void onStop(CATDialog iDialog, CATNotification iNotification, object iData)
        {
            // With no active record there is nothing to close; the dialog is unstacked all the same.
            CATRequestsRecord record = CATRequestsRecord.get(iDialog.getSession());
            if (record == null)
            {
                CATDocumentManager.getDocumentManager(iDialog).unstack();
                return;
            }
            if (record != null)
            {
                record.close();
                // Clears only this method's local reference before the garbage collection request.
                record = null;
                java.lang.System.gc();
            }
            CATDocumentManager.getDocumentManager(iDialog).unstack();
        }

        [JavaFlags(4227077), JavaThrownExceptions("1;java/lang/CloneNotSupportedException;")]
        public virtual object MemberwiseClone()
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
