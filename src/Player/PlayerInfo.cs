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
				// A null or empty field counts as missing; a null Email fails because MailAddress
				// throws.
				var isValid = !string.IsNullOrEmpty(Name);

				try
				{
					new MailAddress(Email);
				}
				catch
				{
					isValid = false;
				}

				if (string.IsNullOrEmpty(Phone))
				{
					isValid = false;
				}

				if (string.IsNullOrEmpty(Address))
				{
					isValid = false;
				}

				return isValid;
			}
		}
	}
}
