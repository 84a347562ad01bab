using System;
using System.Runtime.InteropServices;
using QuaraRen.Mail;
using Xunit;

namespace MelveVo.Tests
{
    public class MailTests
    {
        [Fact]
        public void Recipients_AreLaidOutAsMapiDescriptorsInOrder()
        {
            var message = new MapiMailMessage("RFQ: Plant", "Request for Quote");
            message.Recipients.Add("rfq@vendor.example");
            message.Recipients.Add("boss@vendor.example", "The Boss", MapiMailMessage.RecipientType.CC);

            var interop = message.Recipients.GetInteropRepresentation();
            int size = Marshal.SizeOf(typeof(MapiMailMessage.SimpleMAPI.MAPIRecipDesc));
            var first = (MapiMailMessage.SimpleMAPI.MAPIRecipDesc)Marshal.PtrToStructure(interop.Handle, typeof(MapiMailMessage.SimpleMAPI.MAPIRecipDesc));
            var second = (MapiMailMessage.SimpleMAPI.MAPIRecipDesc)Marshal.PtrToStructure(new IntPtr(interop.Handle.ToInt64() + size), typeof(MapiMailMessage.SimpleMAPI.MAPIRecipDesc));

            // Without a display name the address fills the name slot.
            Assert.Equal("rfq@vendor.example", first.name);
            Assert.Null(first.address);
            Assert.Equal((int)MapiMailMessage.RecipientType.To, first.recipClass);
            Assert.Equal("The Boss", second.name);
            Assert.Equal("boss@vendor.example", second.address);
            Assert.Equal((int)MapiMailMessage.RecipientType.CC, second.recipClass);

            interop.Dispose();
            Assert.Equal(IntPtr.Zero, interop.Handle);
            Assert.Equal(IntPtr.Zero, new MapiMailMessage().Recipients.GetInteropRepresentation().Handle);
        }
    }
}
