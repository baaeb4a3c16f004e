/*
 * Holds a messaging contact with its last message summary, role and conversation id, and derives
 * two-letter initials from its names.
 */
using Renvetor.ELLETEC.Mobile.Core.Models;
using System;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
	public class MessageContact : ModelBase
	{
		public string FirstName { get; set; }
		public string SecondName { get; set; }
		/// <summary>
		/// Uppercased first letters of both names, so "anna" and "lee" give "AL". An empty or null
		/// name adds nothing.
		/// </summary>
		public string FNAndSN
		{
			get
			{
				return GetSecondName(FirstName) + GetSecondName(SecondName);
			}
		}
		public string LastMessage { get; set; }
		public DateTime MessageDatetime { get; set; }
		public bool IsLastMessageAvailable { get; set; }
		public bool IsRead { get; set; } = true;
		public string Name { get; set; }
		public string EmailId { get; set; }
		public string Role { get; set; }
		public string ConversationId { get; set; }

		private string GetSecondName(string secondName)
		{
			if (string.IsNullOrEmpty(secondName)) return string.Empty;
			else return secondName[0].ToString().ToUpper().ToString();
		}
	}
}
