/*
 * Describes one mail recipient as an address, an optional display name and a recipient type that
 * starts as To, and turns it into the MAPIRecipDesc structure that the Simple MAPI interop uses.
 */
namespace QuaraRen.Mail
{
    public class Recipient
    {
        public string Address;
        public string DisplayName;
        public MapiMailMessage.RecipientType RecipientType = MapiMailMessage.RecipientType.To;

        public Recipient(string address)
        {
            this.Address = address;
        }

        public Recipient(string address, string displayName)
        {
            this.RecipientType = MapiMailMessage.RecipientType.To;
            this.Address = address;
            this.DisplayName = displayName;
        }

        /// <summary>
        /// The field is first reset to To and then overwritten, so the type passed in is the one
        /// that stays.
        /// </summary>
        public Recipient(string address, MapiMailMessage.RecipientType recipientType)
        {
            this.RecipientType = MapiMailMessage.RecipientType.To;
            this.Address = address;
            this.RecipientType = recipientType;
        }

        public Recipient(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            this.RecipientType = MapiMailMessage.RecipientType.To;
            this.Address = address;
            this.DisplayName = displayName;
            this.RecipientType = recipientType;
        }
/// <summary>
/// A new descriptor is built on each call, so later changes to this recipient's fields do not reach
/// a descriptor already returned.
/// </summary>
internal MapiMailMessage.SimpleMAPI.MAPIRecipDesc GetInteropRepresentation()
		{
			MapiMailMessage.SimpleMAPI.MAPIRecipDesc interop = new MapiMailMessage.SimpleMAPI.MAPIRecipDesc();
			// Without a display name the address fills the name slot and address is left unset; with
			// one, the display name goes in name and the address in address.
			if (DisplayName == null)
			{
				interop.name = Address;
			}
			else
			{
				interop.name = DisplayName;
				interop.address = Address;
			}
			// recipClass carries the integer value of the RecipientType enum.
			interop.recipClass = (int)RecipientType;
			return interop;
		}
    }
}
