// Stand-in for the Ixdalor SDK: Auth, the OAuth token authorization, account upgrade and their notifications.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Ixdalor
{
	public class Auth
	{
		public class UserLogoutNotification
		{
			public User user;
		}

		public class UserGradeUpgradeNotification
		{
			public User user;
			public int grade;
		}

		public delegate void UserLogoutHandler(UserLogoutNotification notification);
		public delegate void UserGradeUpgradeHandler(UserGradeUpgradeNotification notification);
		public delegate void authorizeToken_onCompleteCallback(SimpleAPIStatus status, Error error, string verifier);
		public delegate void executeUserUpgradeWithParams_onCompleteCallback(CancelableAPIStatus status, Error error);

		public static event UserLogoutHandler UserLogout;
		public static event UserGradeUpgradeHandler UserGradeUpgrade;

		internal static void NotifyLogout(User user)
		{
			if (UserLogout != null)
			{
				UserLogoutNotification n = new UserLogoutNotification();
				n.user = user;
				UserLogout(n);
			}
		}

		// The verifier for an OAuth temp token: "<user id>-<first 16 hex digits of SHA-1(token + ":" + user id)>".
		public static void authorizeToken(string token, authorizeToken_onCompleteCallback onComplete)
		{
			User user = SocialService.user;
			if (user == null)
			{
				onComplete(SimpleAPIStatus.SimpleAPIStatusError, SocialService.NotSignedIn(), null);
				return;
			}
			if (string.IsNullOrEmpty(token))
			{
				onComplete(SimpleAPIStatus.SimpleAPIStatusError, SocialService.BadParams("no token"), null);
				return;
			}
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(token + ":" + user.id));
			string verifier = user.id + "-" + System.Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
			onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null, verifier);
		}

		// UPGRADE_TYPE ixdalor or facebook makes a guest a registered user (grade 2); a user already
		// registered is a conflict and answers cancel.
		public static void executeUserUpgradeWithParams(List<string> keys, List<string> values, executeUserUpgradeWithParams_onCompleteCallback onComplete)
		{
			Dictionary<string, string> p = SocialService.ToParams(keys, values);
			User user = SocialService.user;
			string type = p != null ? SocialService.Get(p, "UPGRADE_TYPE") : null;
			if (user == null)
			{
				onComplete(CancelableAPIStatus.CancelableAPIStatusError, SocialService.NotSignedIn());
				return;
			}
			if (type != "ixdalor" && type != "facebook")
			{
				onComplete(CancelableAPIStatus.CancelableAPIStatusError, SocialService.BadParams("UPGRADE_TYPE"));
				return;
			}
			if (user.grade >= 2)
			{
				onComplete(CancelableAPIStatus.CancelableAPIStatusCancel, null);
				return;
			}
			if (type == "ixdalor")
			{
				Ixdalor.ShowDialog();
			}
			SocialService.Register(p, type == "facebook");
			if (UserGradeUpgrade != null)
			{
				UserGradeUpgradeNotification n = new UserGradeUpgradeNotification();
				n.user = user;
				n.grade = user.grade;
				UserGradeUpgrade(n);
			}
			onComplete(CancelableAPIStatus.CancelableAPIStatusSuccess, null);
		}
	}
}
