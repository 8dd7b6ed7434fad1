// Stand-in for the Ixdalor SDK: the Ixdalor class and its platform-UI visibility notification.
namespace Ixdalor
{
	public class Ixdalor
	{
		public class IxdalorUIVisibleNotification
		{
			public bool visible;
		}

		public delegate void IxdalorUIVisibleHandler(IxdalorUIVisibleNotification notification);

		public static event IxdalorUIVisibleHandler IxdalorUIVisible;

		// The stand-in has no platform screens: a dialog is shown and hidden at once.
		internal static void ShowDialog()
		{
			Notify(true);
			Notify(false);
		}

		static void Notify(bool visible)
		{
			if (IxdalorUIVisible != null)
			{
				IxdalorUIVisibleNotification n = new IxdalorUIVisibleNotification();
				n.visible = visible;
				IxdalorUIVisible(n);
			}
		}
	}
}
