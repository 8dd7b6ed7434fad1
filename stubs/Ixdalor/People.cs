// Stand-in for the Ixdalor SDK: People, the signed-in user.
namespace Ixdalor
{
	public class People
	{
		public delegate void getCurrentUser_onCompleteCallback(SimpleAPIStatus status, Error error, User user);

		public static void getCurrentUser(getCurrentUser_onCompleteCallback onComplete)
		{
			if (SocialService.user == null)
			{
				onComplete(SimpleAPIStatus.SimpleAPIStatusError, SocialService.NotSignedIn(), null);
				return;
			}
			onComplete(SimpleAPIStatus.SimpleAPIStatusSuccess, null, SocialService.user);
		}
	}
}
