using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace QuaraRen.Mail
{
    /// <summary>
    /// Wraps a Simple MAPI send-mail call that opens the system mail client's compose dialog, with
    /// recipients and file attachments.
    /// </summary>
    public class MapiMailMessage
    {
        private string _subject;
        private string _body;
        private RecipientCollection _recipients;
        private ArrayList _files;
        /// <summary>
        /// Blocks ShowDialog until the worker thread has built the native message and is about to
        /// call MAPISendMail.
        /// </summary>
        private ManualResetEvent manualResetEvent;
        private Action<bool> onReturnAction;

        public MapiMailMessage()
        {
            _files = new ArrayList();
            _recipients = new RecipientCollection();
            this.manualResetEvent = new ManualResetEvent(false);
        }

        public MapiMailMessage(string subject)
            : this()
        {
            _subject = subject;
        }

        public MapiMailMessage(string subject, string body)
            : this()
        {
            _subject = subject;
            _body = body;
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        public RecipientCollection Recipients
        {
            get { return _recipients; }
        }

        public ArrayList Files
        {
            get { return _files; }
        }

        /// <summary>
        /// Called on the worker thread once the dialog closes. It gets true when MAPISendMail
        /// returned 0 or the user-abort code, and false for any other result.
        /// </summary>
        public Action<bool> OnReturnAction
        {
            get { return this.onReturnAction; }
            set { onReturnAction = value; }
        }

        /// <summary>
        /// Runs the dialog on its own foreground STA thread. It returns once the message is built,
        /// not when the user closes the dialog.
        /// </summary>
        public void ShowDialog()
        {
            Thread thread = new Thread(ShowDialogThread)
                                {
                                    IsBackground = false,
                                    ApartmentState = ApartmentState.STA
                                };

            thread.Start();
            // Reset rearms the event so the next ShowDialog call waits again instead of returning
            // at once.
            bool wait = this.manualResetEvent.WaitOne();
            bool reset = this.manualResetEvent.Reset();
        }

        /// <summary>
        /// Order matters here. Native buffers are built before the event is set, the call blocks
        /// until the dialog closes, and attachments are freed only after it returns.
        /// </summary>
        private void NewDataEntry(object obj)
        {
            const int mapiDialog = 0x00000008;
            const int mapiUserAbort = 1;

            SimpleMAPI.MAPIMessage mapiMessage = new SimpleMAPI.MAPIMessage();
            // The internal collection stays alive until the end of the using block. This keeps the
            // recipient pointer valid for the whole MAPISendMail call.
            using (RecipientCollection.InteropRecipientCollection irc = this._recipients.GetInteropRepresentation())
            {
                mapiMessage.subject = this._subject;
                mapiMessage.noteText = this._body;
                mapiMessage.recips = irc.Handle;
                mapiMessage.recipCount = this._recipients.Count;

                if (this._files.Count > 0)
                {
                    // fileCount is only written here. With no files it keeps its default of 0, and
                    // files stays IntPtr.Zero.
                    mapiMessage.files = this.BuildNativeAttachments(out mapiMessage.fileCount);
                }

                // Signalled just before the blocking native call, so the caller of ShowDialog is
                // released while the dialog is still open.
                bool set = this.manualResetEvent.Set();
                int nError = SimpleMAPI.MAPISendMail(IntPtr.Zero, IntPtr.Zero, mapiMessage,
                    mapiDialog | SimpleMAPI.MAPI_LOGON_UI,
                    0);
                if (this._files.Count > 0)
                {
                    this.FreeNativeAttachments(mapiMessage);
                }

                if (this.OnReturnAction != null)
                    this.OnReturnAction(nError == 0 || nError == mapiUserAbort);
            }
        }

        /// <summary>
        /// Walks the contiguous array written by BuildNativeAttachments. Each element's marshalled
        /// strings are destroyed before the block itself is freed. A zero pointer is skipped.
        /// </summary>
        private void FreeNativeAttachments(SimpleMAPI.MAPIMessage message)
        {
            if (message.files != IntPtr.Zero)
            {
                Type fileDescType = typeof(MAPIFileDesc);
                int size = Marshal.SizeOf(fileDescType);

                long ptr = message.files.ToInt64();

                for (int i = 0; i < message.fileCount; i++)
                {
                    // Frees the native strings that StructureToPtr allocated for path and name in
                    // this element.
                    Marshal.DestroyStructure(new IntPtr(ptr), fileDescType);
                    ptr += size;
                }
                Marshal.FreeHGlobal(message.files);
            }
        }

        /// <summary>
        /// Writes one MAPIFileDesc per path into a single AllocHGlobal block, and returns
        /// IntPtr.Zero with a count of 0 when there are no files or more than 100. For example, 3
        /// files make one block of 3 × the struct size, with element i at offset i × size.
        /// </summary>
        private IntPtr BuildNativeAttachments(out int attachmentCount)
        {
            attachmentCount = 0;

            if (this._files == null)
                return IntPtr.Zero;

            if (this._files.Count <= 0 || this._files.Count > 100)
                return IntPtr.Zero;

            Type fileDescType = typeof(MAPIFileDesc);
            int fileDescSize = Marshal.SizeOf(fileDescType);

            IntPtr fileDescBufferPtr = Marshal.AllocHGlobal(this._files.Count * fileDescSize);

            MAPIFileDesc descClass = new MAPIFileDesc();
            // A position of -1 lets the mail client decide where each attachment appears in the
            // body.
            descClass.position = -1;
            long ptr = fileDescBufferPtr.ToInt64();
            for (int i = 0; i < this._files.Count; i++)
            {
                // Entries that are not strings become null here. Path.GetFileName then yields the
                // display name from the full path.
                string strFilepath = this._files[i] as String;

                descClass.name = Path.GetFileName(strFilepath);
                descClass.path = strFilepath;
                // fDeleteOld is false because the buffer is fresh from AllocHGlobal and holds no
                // earlier strings to free.
                Marshal.StructureToPtr(descClass, new IntPtr(ptr), false);
                ptr += fileDescSize;
            }

            attachmentCount = this._files.Count;

            return fileDescBufferPtr;
        }

        private void ShowDialogThread()
        {
            NewDataEntry(null);
        }

        /// <summary>
        /// The field order and types must match the native MapiFileDesc layout, because the struct
        /// is copied into native memory field by field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class MAPIFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type = IntPtr.Zero;
        }

        internal class SimpleMAPI
        {
            public const int MAPI_LOGON_UI = 0x00000001;

            [DllImport("MAPI32.DLL", EntryPoint = "MAPILogon", CharSet = CharSet.Ansi)]
            public static extern int MAPILogon(IntPtr hwnd,
                                               string prf,
                                               string pw,
                                               int flg,
                                               int reserved,
                                               ref IntPtr session);

            [DllImport("MAPI32.DLL", EntryPoint = "MAPISendMail")]
            public static extern int MAPISendMail(IntPtr session,
                                                  IntPtr hwnd,
                                                  MAPIMessage message,
                                                  int flg,
                                                  int reserved);

            private SimpleMAPI()
            {
            }

            /// <summary>
            /// Passed by reference as a class, so the sequential layout must match the native
            /// MapiMessage field order.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public class MAPIMessage
            {
                public int reserved;
                public string subject;
                public string noteText;
                public string messageType;
                public string dateReceived;
                public string conversationID;
                public int flags;
                public IntPtr originator = IntPtr.Zero;
                public int recipCount;
                public IntPtr recips = IntPtr.Zero;
                public int fileCount;
                public IntPtr files = IntPtr.Zero;
            }

            [StructLayout(LayoutKind.Sequential)]
            public class MAPIRecipDesc
            {
                public int reserved;
                public int recipClass;
                public string name;
                public string address;
                public int eIDSize;
                public IntPtr entryID = IntPtr.Zero;
            }
        }

        public enum RecipientType
        {
            To = 1,
            CC = 2,
            BCC = 3,
        }
    }
}
