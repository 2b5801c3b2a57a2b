// Stand-in for the Firebase Invites client (namespace Firebase.Invites). No invitation service is
// reached: sending returns a finished task holding one new invitation id, or a faulted task when
// the invite has no title or message.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Invites
{
	public class Invite
	{
		public string TitleText { get; set; }
		public string MessageText { get; set; }
		public string CallToActionText { get; set; }
		public Uri DeepLinkUrl { get; set; }
	}

	public class SendInviteResult
	{
		public IEnumerable<string> InvitationIds { get; internal set; }
	}

	public static class FirebaseInvites
	{
		public static Task<SendInviteResult> SendInviteAsync(Invite invite)
		{
			if (string.IsNullOrEmpty(invite.TitleText) || string.IsNullOrEmpty(invite.MessageText))
				return Task.FromException<SendInviteResult>(new ArgumentException("An invite needs a title and a message."));
			SendInviteResult result = new SendInviteResult();
			result.InvitationIds = new[] { Guid.NewGuid().ToString("N") };
			return Task.FromResult(result);
		}
	}
}
