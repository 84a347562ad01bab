namespace QuaraRen.Mail
{
    public class Recipient
    {
        public string Address;
        public string DisplayName;
        /// <summary>
        /// Defaults to To when a constructor does not set a type.
        /// </summary>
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
        /// The first assignment is overwritten by the recipientType argument.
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
internal MapiMailMessage.SymbolStream.LineProvider RebuildEditor()
		{
			MapiMailMessage.SymbolStream.LineProvider lineProvider = new MapiMailMessage.SymbolStream.LineProvider();
			// Without a display name the address fills the name slot and bt is left unset; with
			// one, the name goes in bs and the address in bt.
			if (DisplayName == null)
			{
				lineProvider.bs = Address;
			}
			else
			{
				lineProvider.bs = DisplayName;
				lineProvider.bt = Address;
			}
			// Passes the recipient type as its integer enum value.
			lineProvider.rootContainer = (int)RecipientType;
			return lineProvider;
		}
    }
}
