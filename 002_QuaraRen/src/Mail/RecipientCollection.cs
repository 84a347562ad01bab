/*
 * Collects mail recipients and converts them into one unmanaged array of Simple MAPI recipient
 * structures. Every Add overload wraps its arguments in a Recipient and stores it in the base
 * list, and the indexer reads it back with a cast. GetInteropRepresentation copies the recipients
 * out in list order, and the returned value owns the unmanaged block until Dispose frees it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QuaraRen.Mail
{
    public class RecipientCollection : System.Collections.CollectionBase
    {
        public RecipientCollection()
        {
        }

        public void Add(Recipient value)
        {
            List.Add(value);
        }

        public void Add(string address)
        {
            this.Add(new Recipient(address));
        }

        public void Add(string address, string displayName)
        {
            this.Add(new Recipient(address, displayName));
        }

        public void Add(string address, MapiMailMessage.RecipientType recipientType)
        {
            this.Add(new Recipient(address, recipientType));
        }

        public void Add(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            this.Add(new Recipient(address, displayName, recipientType));
        }

        public Recipient this[int index]
        {
            get
            {
                return (Recipient)List[index];
            }
        }

        internal InteropRecipientCollection GetInteropRepresentation()
        {
            return new InteropRecipientCollection(this);
        }

        /// <summary>
        /// Value type that owns the unmanaged memory; Handle points to count consecutive
        /// structures, or is IntPtr.Zero when the collection was empty.
        /// </summary>
        internal struct InteropRecipientCollection : IDisposable
        {
            private IntPtr _handle;
            private int _count;

            public InteropRecipientCollection(RecipientCollection outer)
            {
                int num = outer.Count;
                this._count = num;
                if (this._count == 0)
                {
                    this._handle = IntPtr.Zero;
                    return;
                }
                // Structures are packed at a fixed stride: with three recipients of size S, they
                // start at offsets 0, S and 2S from the handle.
                int num2 = Marshal.SizeOf(typeof(MapiMailMessage.SimpleMAPI.MAPIRecipDesc));
                this._handle = Marshal.AllocHGlobal(this._count * num2);
                long num3 = this._handle.ToInt64();
                foreach (Recipient recip in outer)
                {
                    MapiMailMessage.SimpleMAPI.MAPIRecipDesc descr = recip.GetInteropRepresentation();
                    // Passing false skips freeing an old structure, because the freshly allocated
                    // memory holds none.
                    Marshal.StructureToPtr(descr, new IntPtr(num3), false);
                    num3 += num2;
                }
            }

            public IntPtr Handle
            {
                get
                {
                    return this._handle;
                }
            }

            public void Dispose()
            {
                // Each structure is destroyed first so that memory owned by its marshalled fields
                // is released, and then the block itself is freed; zeroing handle and count makes
                // a repeated Dispose do nothing.
                if (this._handle != IntPtr.Zero)
                {
                    Type o = typeof(MapiMailMessage.SimpleMAPI.MAPIRecipDesc);
                    int size = Marshal.SizeOf(o);
                    long num = this._handle.ToInt64();

                    for (int i = 0; i < this._count; i += 1)
                    {
                        Marshal.DestroyStructure(new IntPtr(num), o);
                        num += size;
                    }
                    Marshal.FreeHGlobal(this._handle);
                    this._handle = IntPtr.Zero;
                    this._count = 0;
                }
            }
        }
    }
}
