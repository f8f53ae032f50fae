/*
 * Holds the player's contact details as a serialisable record and reports whether all four are
 * filled, checking the email by trying to build a MailAddress from it.
 */
using System;
using System.Net.Mail;

namespace CyneRen.Player
{
	[Serializable]
	public class PlayerInfo
	{
		public string Name;
		public string Email;
		public string Phone;
		public string Address;

		public bool IsValid
		{
			get
			{
				// Only the empty string counts as missing here, so a null Name passes, while a
				// null Email fails because MailAddress throws.
				var isValid = Name != string.Empty;

				try
				{
					MailAddress mail = new MailAddress(Email);
				}
				catch
				{
					isValid = false;
				}

				if (Phone == string.Empty)
				{
					isValid = false;
				}

				if (Address == string.Empty)
				{
					isValid = false;
				}

				return isValid;
			}
		}
	}
}
